using Sage.PL.FK.Api.Interfaces.DTO;
using Sage.PL.FK.Api.Interfaces.Services;
using Sage.PL.FK.Api.ViewLayer.Interfaces.Services;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.Services;
using Sage.PL.RMK.ViewLayer.Services;
using Sage.PL.RMK.ViewLayer.Views;
using Unity;

namespace Sage.PL.RMK.ViewLayer
{
    /// <summary>
    /// The module's start, called by the host: first the registrations in the host's container,
    /// then the master view.
    /// </summary>
    public class RmkModule
    {
        private readonly IUnityContainer container;

        public RmkModule(IUnityContainer container) => this.container = container;

        /// <summary>
        /// Registers the module's services. The navigator and DimensionHelper are created at once,
        /// since views read their static Instance.
        /// </summary>
        public void RegisterTypes()
        {
            this.container.RegisterType<ICheckErrorsUIService, CheckErrorsUIService>();
            this.container.RegisterType<ICheckErrorsService, CheckErrorsService>();

            var navigator = this.container.Resolve<RmkModuleNavigator>();
            this.container.RegisterInstance(navigator);
            this.container.RegisterInstance<IRmkModuleNavigator>(navigator);

            var dimensionHelper = this.container.Resolve<DimensionHelper>();
            this.container.RegisterInstance(dimensionHelper);
            this.container.RegisterInstance<IBillingPlanDimensioningUIService>(dimensionHelper);
        }

        /// <summary>
        /// Opens the master view through the host's shell.
        /// </summary>
        public void ShowMasterView() =>
            this.container.Resolve<IShellNavigator2>().ShowViewAsync(() => this.container.Resolve<RmkMasterView>(),
                new FkOpenViewParams { Title = "Rozliczenia międzyokresowe kosztów" });
    }
}
