/*
 * Implements the AutoCAD-specific operations of the design application as calls to the add-in's
 * web API. Most methods send one request through the inherited Get or Post helpers to an endpoint
 * constant and return the deserialized reply. OpenFile and ProcessC3DStyle add steps around those
 * calls. ShowSettingsDialog and IsDesignApplicationReady instead build their own HttpClient
 * against the connector route and compare the reply text with a boolean string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Network;
using TELBEZO.Hive.Cms.SharedProps.Acad.Models.Props;
using TELBEZO.Hive.Cms.Shared.Acad;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.Shared.Constants;
using TELBEZO.Hive.Cms.Shared.Constants.Enums;
using TELBEZO.Hive.Cms.Shared.Contracts;
using TELBEZO.Hive.Cms.Shared.Enums;
using TELBEZO.Hive.Cms.Shared.Features.Acad.ExtendedData;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Requests.Acad;
using TELBEZO.Shared;

namespace TELBEZO.Hive.Cms.DesignApplication
{
	public partial class AcadDesignApplication : DesignApplication
	{
		/// <summary>
		/// An AutoCAD-family program (the type tells which) of this version in the process with
		/// this id, whose add-in serves its web API at apiBaseUri (absolute, ending with a slash).
		/// </summary>
		public AcadDesignApplication(UI.Shared.Models.DesignApplicationType type, int version, int processId, string apiBaseUri, ILogger logger)
			: base(type, version, processId, apiBaseUri, logger)
		{
		}

		/// <inheritdoc />
		public override async Task<AcadFileData> OpenFile(FileItem fileItem)
		{
			// The viewport checkbox setting is read before sending and tells the add-in whether to
			// load the file in a viewport.
			var response = await Post<AcadFileData>(AcadApiConstants.FILE_OPEN, new FileOpenRequest
			{
				File = fileItem.ToModel(),
				LoadInViewport = ApplicationViewport.GetConfigurationValue(AcadControlNamesConstants.VIEWPORT_CB)
			});

			// Once the file is open, the viewport is reset to its initial configuration; the
			// outcome of that reset does not change the file data returned.
			ApplicationViewport.SetInitialConfiguration().OnSuccess(() => { });

			return response;
		}

		/// <inheritdoc />
		public override Task<bool> CloseFile()
		{
			return Post<bool>(AcadApiConstants.FILE_CLOSE, null);
		}

		/// <inheritdoc />
		public override Task<bool> SaveFile()
		{
			return Post<bool>(AcadApiConstants.FILE_SAVE, null);
		}

		/// <inheritdoc />
		public override Task<string[]> GetDesignMenuFilterList()
		{
			return Get<string[]>(AcadApiConstants.DESIGN_MENU_FILTER_LIST);
		}

		/// <inheritdoc />
		public override Task<List<TreeViewNode>> GetDesignMenuNodes(string blockToPick)
		{
			// The block name is appended as a query parameter named after the argument, so "Pole"
			// adds "?blockToPick=Pole" to the endpoint.
			string endpoint = AcadApiConstants.DESIGN_MENU_NODES + $"?{nameof(blockToPick)}={blockToPick}";
			return Get<List<TreeViewNode>>(endpoint);
		}

		/// <inheritdoc />
		public override async Task<byte[]> GetDesignMenuNodesImage(BlockInsertData data, string selectedFile, string blockToPick)
		{
			// This uses the Post overload that returns the response message, so the body can be
			// read as raw image bytes instead of being deserialized.
			var endpoint = $"{AcadApiConstants.DESIGN_MENU_NODE_IMAGE}?{nameof(blockToPick)}={blockToPick}";
			var request = new PostBlockDataWithSelectedFileRequest(data, selectedFile);

			using var netResponse = await Post(endpoint, request);
			var imgStream = await netResponse.Content.ReadAsStreamAsync();

			// The buffer is sized from the stream's Length, so the content stream has to report a
			// length; it is filled by a single read.
			var buffer = new byte[(int)imgStream.Length];
			var _ = await imgStream.ReadAsync(buffer, 0, buffer.Length);

			return buffer;
		}

		/// <inheritdoc />
		public override async Task<bool> ProcessC3DStyle(ProcessC3DStyleRequest request, AcadFileData fileData)
		{
			// There are two round trips here: this call asks the add-in to prepare the style and
			// returns its insert data, and the second call inserts it.
			var insertData = await Post<C3DStyleInsertData>(AcadApiConstants.PROCESS_C3D_STYLE, request);

			// The signed-in user's name is put in front of the style name, so user "user1" and
			// style "Road" give "user1- Road".
			insertData.StyleName = TELBEZOAuthenticationUtil.User.UserName + "- " + insertData.StyleName;

			// The new request keeps the caller's design menu props and carries the open file's
			// data.
			var styleRequest = new ProcessC3DStyleRequest(insertData, request.DesignMenuProps, fileData);
			return await Post<bool>(AcadApiConstants.INSERT_C3D_STYLE, styleRequest);
		}

		/// <inheritdoc />
		public override Task<bool> AddZonesToAlignment(AlignmentZonesData data)
		{
			return Post<bool>(AcadApiConstants.ADD_ZONES_TO_ALIGNMENT, data);
		}

		/// <inheritdoc />
		public override async Task<bool> ShowSettingsDialog()
		{
			// Note that this process has to happen client-side to show the dialog (in AutoCAD terms)
			using var httpClient = new HttpClient
			{
				Timeout = TimeSpan.FromMinutes(5)
			};

			// The request has a null body and goes to the connector route rather than to the base
			// API address.
			using var netResponse = await httpClient.PostAsync(
				 Routing.Hive_Connector_Api(AcadApiConstants.SHOW_SETTINGS_FORM),
				 null
			);
			var str = await netResponse.Content.ReadAsStringAsync();
			// Only the exact text "True" counts as success, so "true" or an empty body give false.
			return str == bool.TrueString;
		}

		/// <inheritdoc/>
		public override bool IsDesignApplicationReady()
		{
			using HttpClient httpClient = new HttpClient
			{
				Timeout = TimeSpan.FromMinutes(5)
			};
			using HttpResponseMessage netResponse = httpClient.GetAsync(Routing.Hive_Connector_Api(AcadApiConstants.DESIGN_APP_READY)).Result;
			// The calling thread is blocked on Result until the connector answers, for at most the
			// five-minute client timeout, and then the text is compared the same way as in
			// ShowSettingsDialog.
			string boolString = netResponse.Content.ReadAsStringAsync().Result;
			return boolString == bool.TrueString;
		}

		/// <inheritdoc />
		public override Task<bool> InsertBlock(AcadBlockInsertData data)
		{
			return Post<bool>(AcadApiConstants.INSERT_BLOCK, data);
		}
	}
}
