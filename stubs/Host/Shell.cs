// Stand-in for the host program's shell, login, permission, licence and dimensioning API
// (Sage.PL.App, Navigation, Users, OnlineLicencing, Dimensioning). The host is not served here.
using System;
using System.Collections.Generic;

namespace Sage.PL.App.Interfaces.Enums
{
    public enum WindowLayoutType { Dialog, Tool, SingleWindow }
}

namespace Sage.PL.App.Interfaces
{
    /// <summary>Marks a view that takes part in the shell's closing.</summary>
    public interface IClosingAware
    {
    }

    public interface IAskBeforeClose
    {
        bool CanClose();
    }

    public interface IClosingFrame
    {
        void ClosingFrame();
    }
}

namespace Sage.PL.Navigation.Interfaces
{
    public class OpenViewParams
    {
        public string Title { get; set; }

        public Sage.PL.App.Interfaces.Enums.WindowLayoutType WindowLayoutType { get; set; }
    }

    /// <summary>
    /// Shows views of the module in the shell's windows; a view is a WPF element.
    /// </summary>
    public interface IShellNavigator2
    {
        bool? ShowDialog(object view, OpenViewParams parameters);

        void ShowWindow(object view, OpenViewParams parameters);

        void ShowViewAsync<TView>(Func<TView> createView, OpenViewParams parameters);
    }
}

namespace Sage.PL.FK.Api.Interfaces.DTO
{
    public class FkOpenViewParams : Sage.PL.Navigation.Interfaces.OpenViewParams
    {
    }
}

namespace Sage.PL.Users.Interfaces.Services
{
    public interface ILoginService
    {
        string CurrentUser { get; }
    }

    public interface IPermissionsManager
    {
        bool VerifyAccess(string user, string accessKey);
    }

    /// <summary>Stand-in for the host's login: one signed-in user.</summary>
    public class LoginStandIn : ILoginService
    {
        public string CurrentUser { get; set; } = "Administrator";
    }

    /// <summary>
    /// Stand-in for the host's permissions: a user has an access key only once it is granted.
    /// </summary>
    public class PermissionsStandIn : IPermissionsManager
    {
        private readonly HashSet<(string, string)> granted = new HashSet<(string, string)>();

        public void Grant(string user, string accessKey) => this.granted.Add((user, accessKey));

        public bool VerifyAccess(string user, string accessKey) => this.granted.Contains((user, accessKey));
    }
}

namespace Sage.PL.OnlineLicencing.Interfaces
{
    public interface IFunctionalitiesService
    {
        bool IsModuleFunctionalityAvailable(string moduleLicenceCode, string functionality);
    }

    /// <summary>
    /// Stand-in for the licence server: it refuses every functionality, always.
    /// </summary>
    public class LicenceStandIn : IFunctionalitiesService, Sage.PL.FK.Api.Interfaces.IModuleLicenceCodeProvider
    {
        public string ModuleLicenceCode => "RMK";

        public bool IsModuleFunctionalityAvailable(string moduleLicenceCode, string functionality) => false;
    }
}

namespace Sage.PL.Dimensioning.Services
{
    /// <summary>Identifies an RMK plan for the host's dimensioning.</summary>
    public abstract class RmkPlanId
    {
    }

    public class RmkPlanGuid : RmkPlanId
    {
        public RmkPlanGuid(Guid id) => this.Id = id;

        public Guid Id { get; }

        public override string ToString() => this.Id.ToString();
    }

    public class RmkPlanDocumentId : RmkPlanId
    {
        public RmkPlanDocumentId(int documentYearId, int documentId, int recordId)
        {
            this.DocumentYearId = documentYearId;
            this.DocumentId = documentId;
            this.RecordId = recordId;
        }

        public int DocumentYearId { get; }

        public int DocumentId { get; }

        public int RecordId { get; }

        public override string ToString() => $"{this.DocumentYearId}/{this.DocumentId}/{this.RecordId}";
    }
}
