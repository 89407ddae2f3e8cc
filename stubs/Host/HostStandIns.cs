// Stand-in for the host program's start: it fills the host's Unity container with the host
// stand-ins before the module's start is called. The host is not served here.
using Prism.Events;
using Sage.PL.Common.Interfaces;
using Sage.PL.FK.Api.BusinessLayer;
using Sage.PL.FK.Api.Interfaces;
using Sage.PL.FK.Api.Interfaces.Services;
using Sage.PL.OnlineLicencing.Interfaces;
using Sage.PL.Users.Interfaces.Services;
using Unity;

namespace Sage.PL.App
{
    public static class HostStandIns
    {
        /// <summary>
        /// Registers the host's services over the given data; the shell navigator, which shows
        /// windows, is left to the caller.
        /// </summary>
        public static IUnityContainer Register(IUnityContainer container, InMemoryFkData data)
        {
            var licence = new LicenceStandIn();
            container.RegisterInstance<IServiceFactory>(new UnityServiceFactory(container));
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance<IChartOfAccountsService>(data);
            container.RegisterInstance<IBillingPlanService>(data);
            container.RegisterInstance<IFkNavigator>(new FkNavigatorStandIn(data));
            container.RegisterInstance<IShowMessage>(new ShowMessageStandIn());
            container.RegisterInstance<ILoginService>(new LoginStandIn());
            container.RegisterInstance<IPermissionsManager>(new PermissionsStandIn());
            container.RegisterInstance<IFunctionalitiesService>(licence);
            container.RegisterInstance<IModuleLicenceCodeProvider>(licence);
            return container;
        }
    }
}
