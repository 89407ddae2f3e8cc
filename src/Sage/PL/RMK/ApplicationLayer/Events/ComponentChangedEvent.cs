using Prism.Events;

namespace Sage.PL.RMK.ApplicationLayer.Events
{
    /// <summary>
    /// The two components of the module's master view.
    /// </summary>
    public enum RmkViewComponentType
    {
        RmkPlanCreationComponent,
        RmkPlanPreviewComponent
    }

    /// <summary>
    /// Names the component the master view shows.
    /// </summary>
    public class ComponentChangedEvent : PubSubEvent<RmkViewComponentType>
    {
    }
}
