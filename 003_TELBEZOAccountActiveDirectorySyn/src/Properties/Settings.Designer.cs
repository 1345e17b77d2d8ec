using System.CodeDom.Compiler;
using System.Configuration;
using System.Runtime.CompilerServices;

namespace TELBEZO.Account.ActiveDirectory.Synchronizer.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.5.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		public static Settings Default
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return defaultInstance;
			}
		}

		private static Settings defaultInstance = (Settings)Synchronized(new Settings());
	}
}
