/*
 * Checks the module's registrations and how the master view model switches between the creation
 * and preview components when the navigator asks.
 */
using System;
using Sage.PL.FK.Api.Interfaces.Services;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using Sage.PL.RMK.ViewLayer.Services;
using Xunit;

namespace Sage.PL.RMK.Tests
{
    /// <summary>
    /// Job 1: the start's registrations and the master view model.
    /// </summary>
    public class StartTests
    {
        private readonly TestHost host = new TestHost();

        [Fact]
        public void RegisterTypes_ServicesResolveToTheModulesClasses()
        {
            // Each service interface must resolve to the module's own class.
            var navigator = this.host.Resolve<IRmkModuleNavigator>();

            Assert.IsType<RmkModuleNavigator>(navigator);
            // Resolving twice gives the same navigator instance.
            Assert.Same(navigator, this.host.Resolve<IRmkModuleNavigator>());
            Assert.IsType<DimensionHelper>(this.host.Resolve<IBillingPlanDimensioningUIService>());
            Assert.IsType<CheckErrorsService>(this.host.Resolve<ICheckErrorsService>());
        }

        [Fact]
        public void NavigatorSwitch_MasterViewModelShowsTheNamedComponent()
        {
            var master = this.host.Resolve<RmkMasterViewModel>();
            var navigator = this.host.Resolve<IRmkModuleNavigator>();
            var planCommands = new[] { master.PrintCommand, master.ExportCommand, master.GroupModificationCommand };
            var changes = 0;
            master.PrintCommand.CanExecuteChanged += (_, __) => changes++;
            // The creation component is shown at start, with print, export and group modification
            // disabled.
            Assert.True(master.IsCreationComponentShown);
            Assert.All(planCommands, x => Assert.False(x.CanExecute()));

            // Switching to preview enables those commands, and PrintCommand raises
            // CanExecuteChanged exactly once.
            navigator.SwitchToRmkPlanPreviewView();
            Assert.True(master.IsPreviewComponentShown);
            Assert.False(master.IsCreationComponentShown);
            Assert.All(planCommands, x => Assert.True(x.CanExecute()));
            Assert.Equal(1, changes);

            // Switching back shows the creation component again.
            navigator.SwitchToRmkPlanCreationView();
            Assert.True(master.IsCreationComponentShown);
        }

        [Fact]
        public void ShowRMKDeletingFalseValidationMessage_NamesTheDocumentAndDate()
        {
            var date = new DateTime(2026, 12, 31);

            // The message must contain the document name and the date as ToString formats it in
            // the current culture.
            this.host.Resolve<IRmkModuleNavigator>().ShowRMKDeletingFalseValidationMessage("PK 1/12", date);

            var message = Assert.Single(this.host.Messages.Messages);
            Assert.Contains("PK 1/12", message);
            Assert.Contains(date.ToString(), message);
        }
    }
}
