using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using TELBEZO.Authentication;
using TELBEZO.Hive.Cms;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Unity;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// The program's start as far as it runs without WPF: the container that App.OnStartup reads first
    /// (UnitySingleton, built by UnityConfig), and the Bootloader's sign-in. Mono cannot load the dialog presenter
    /// (its members name WPF's Window), nor build the design-application manager (a WPF collection view): the
    /// services built here have the exception handler (which shows dialogs) and the manager stood in, and the
    /// screens, which take the dialog presenter, are checked by their constructors.
    /// </summary>
    public class StartTests
    {
        private static readonly IUnityContainer Program = UnitySingleton.Instance
            .RegisterInstance(Fake<IDesignApplicationManager>.Create(c => null))
            .RegisterInstance(Fake<IExceptionHandler>.Create(c => null));

        private static IUnityContainer Container() => Program;

        [Fact]
        public void The_container_builds_the_clients_on_the_settings_server_the_caches_the_sign_in_and_all_the_main_window_needs()
        {
            var unity = Container();

            var client = unity.Resolve<IHiveCmsClient>();
            Assert.All(typeof(IHiveCmsClient).GetProperties(), p => Assert.NotNull(p.GetValue(client)));
            Assert.Equal(new Uri("http://127.0.0.1:5380/"), unity.Resolve<HiveCmsHttpClient>().BaseAddress);
            Assert.Same(client, unity.Resolve<IHiveCmsClient>());
            var caches = unity.Resolve<ICacheManager>();
            Assert.All(typeof(ICacheManager).GetProperties(), p => Assert.NotNull(p.GetValue(caches)));
            Assert.Same(unity.Resolve<IAuthenticationTools>(), unity.Resolve<IAccountService>());

            // What each registered class, the start's Bootloader and the Manage windows' view models take (their
            // constructor's parameters and their [Dependency] services) is registered, or a class the container builds (a value such as an address is given where its class is registered as an instance).
            var missing = new List<string>();
            var built = unity.Registrations.Select(r => r.MappedToType).Where(t => t != typeof(DialogPresenter))
                .Concat(new[] { typeof(Bootloader), typeof(ManageTagViewModel) });
            foreach (var type in built)
            {
                var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
                var needs = (constructor?.GetParameters().Select(p => p.ParameterType) ?? new Type[0])
                    .Concat(type.GetProperties().Where(p => p.IsDefined(typeof(DependencyAttribute))).Select(p => p.PropertyType));
                missing.AddRange(needs.Where(t => !unity.IsRegistered(t) && (t.IsInterface || t.IsAbstract)).Select(t => type.Name + " needs " + t.Name));
            }
            Assert.Empty(missing);
            Assert.Contains(unity.Registrations, r => r.RegisteredType == typeof(IMainViewModel) && r.MappedToType == typeof(MainViewModel));
        }

        [Fact]
        public async Task The_sign_in_fills_the_users_profile_and_keeps_the_last_sign_in_on_this_machine()
        {
            var unity = Container();
            var user = new SignedInUser();
            var app = Fake<IApplicationState>.Create(c => c.MethodName == "get_User" ? user : c.MethodName == "get_LocalDataProvider" ? (object)new LocalDataProvider() : null);
            var bootloader = unity.Resolve<Bootloader>(new Unity.Resolution.DependencyOverride<IApplicationState>(app));
            File.Delete(LocalDataProvider.LastSignInFilePath);

            await (Task)typeof(Bootloader).GetMethod("SignInAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bootloader, null);

            var signedIn = unity.Resolve<IAuthenticationTools>().LoggedInUser;
            Assert.NotNull(signedIn);
            Assert.Equal(signedIn.Id, user.AccountGuid);
            Assert.Equal(signedIn.Email, user.Email);
            Assert.Equal(signedIn.DisplayName, user.FullName);
            Assert.Equal(signedIn.Id.ToString("N"), user.AuthToken);
            Assert.Contains(signedIn.Email, File.ReadAllText(LocalDataProvider.LastSignInFilePath));
        }
    }
}
