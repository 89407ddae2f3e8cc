/*
 * Fills an in-memory set of accounts and records and registers host services over it in a Unity
 * container, together with a window-based shell navigator. The module then registers its own
 * services and opens its master view before the WPF message loop starts. Host registrations come
 * first because RegisterTypes resolves the module's navigator and dimension helper from the same
 * container.
 */
using System;
using System.Windows;
using Sage.PL.App;
using Sage.PL.Common.Controls.Utilities;
using Sage.PL.FK.Api.BusinessLayer;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.RMK.ViewLayer;
using Unity;

namespace RmkExample
{
    /// <summary>
    /// Does the host's part with the stand-ins, then starts the module. Runs where WPF runs.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// WPF requires its UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var data = new InMemoryFkData();
            data.AddAccount("640", "Rozliczenia międzyokresowe czynne", canCreate: true);
            data.AddAccount("640-1", "Ubezpieczenia", "640", true);
            data.AddAccount("640-2", "Prenumeraty", "640", true);
            data.AddAccount("402", "Usługi obce");
            data.AddRecord(2026, 15, 1, "FZ 15/01/2026", new DateTime(2026, 1, 15), "640-1", DocumentSideEnum.Debit, 1200m);
            data.AddRecord(2026, 16, 1, "FZ 16/01/2026", new DateTime(2026, 1, 20), "640-2", DocumentSideEnum.Debit, 1000m);

            var container = HostStandIns.Register(new UnityContainer(), data);
            container.RegisterType<IShellNavigator2, WindowShellNavigator>();

            var module = new RmkModule(container);
            module.RegisterTypes();

            var application = new Application();
            module.ShowMasterView();
            application.Run();
        }
    }
}
