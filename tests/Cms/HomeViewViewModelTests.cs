using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// Files dropped on the home screen through the home view model as the program joins
    /// it: the drop's file list goes to the add-content view model (the program's own, listing the files) and the
    /// application state is switched to the add-content screen. (The drop handler's reading of the WPF IDataObject,
    /// HomeViewDropExtensions.AnalyzeFiles(IDataObject), names a WPF type and cannot run under Mono: the file list it reads is
    /// handed here to AnalyzeFiles(paths) directly.)
    /// </summary>
    public class HomeViewViewModelTests : IDisposable
    {
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "CmsHomeDrop_" + Guid.NewGuid().ToString("N"));
        private readonly List<ActiveView> _views = new List<ActiveView>();

        public HomeViewViewModelTests()
        {
            Directory.CreateDirectory(_temp);
        }

        public void Dispose()
        {
            try { Directory.Delete(_temp, true); } catch (IOException) { }
        }

        /// <summary>
        /// The home view model as its constructor leaves it for the drop (the constructor cannot run under Mono: it
        /// makes its views with WPF's CollectionViewSource): the add-content view model, and an application state
        /// that records the screens it is switched to.
        /// </summary>
        private HomeViewModel Home(AddContentViewModel addContent)
        {
            var vm = (HomeViewModel)FormatterServices.GetUninitializedObject(typeof(HomeViewModel));
            vm.App = Fake<IApplicationState>.Create(c =>
            {
                if (c.MethodName == "set_ActiveView") _views.Add((ActiveView)c.InArgs[0]);
                return null;
            });
            typeof(HomeViewModel).GetField("_addContentViewModel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, addContent);
            return vm;
        }

        private static AddContentViewModel AddContent()
            => new AddContentViewModel(null, Fake<IDesignApplicationManager>.Create(c => null), null, null, null);

        private string TempFile(string name)
        {
            var file = Path.Combine(_temp, name);
            File.WriteAllBytes(file, new byte[4096]);
            return file;
        }

        [Fact]
        public void Files_dropped_on_the_home_screen_are_listed_on_the_add_content_screen_which_is_shown()
        {
            var addContent = AddContent();
            var door = TempFile("Door.rfa");
            var window = TempFile("Window.rfa");

            Home(addContent).AnalyzeFiles(new[] { door, window });

            Assert.Equal(new[] { door + ":Family:4", window + ":Family:4" },
                addContent.FileItems.Select(i => i.Path + ":" + i.Type + ":" + i.SizeInKb).ToArray());
            Assert.Equal(2, addContent.AddContentGridRecords.Count);
            Assert.Equal(new[] { ActiveView.AddContents }, _views.ToArray());
        }

        [Fact]
        public void A_drop_with_a_drawing_is_listed_as_AutoCAD_blocks_and_a_drop_without_files_changes_nothing()
        {
            var addContent = AddContent();
            var home = Home(addContent);

            home.AnalyzeFiles((IEnumerable<string>)null);
            Assert.Empty(addContent.FileItems);
            Assert.Empty(_views);

            var block = TempFile("Chair.DWG");
            home.AnalyzeFiles(new[] { block });
            Assert.Equal(new[] { "Chair:Block" }, addContent.FileItems.Select(i => i.Name + ":" + i.Type).ToArray());
            Assert.Equal(new[] { ActiveView.AddContents }, _views.ToArray());
        }
    }
}
