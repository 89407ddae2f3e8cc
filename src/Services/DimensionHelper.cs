/*
 * Checks and opens the dimensioning window for billing plans. VerifyLicence and VerfiyPermision
 * each show their own message box and return false when the check fails. ShowDimensioningDialog
 * converts billing plan ids into the id form that the dimensioning window takes, then shows the
 * window modally. The three methods are independent, and nothing here makes callers run the checks
 * before opening the dialog. The first instance constructed is also exposed through a static
 * property.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sage.PL.Common.Interfaces;
using Sage.PL.Dimensioning.Services;
using Sage.PL.Dimensioning.UI;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.Interfaces;
using Sage.PL.OnlineLicencing.Interfaces;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.Users.Interfaces.Services;

namespace Sage.PL.RMK.ViewLayer.Services;

public class DimensionHelper : IBillingPlanDimensioningUIService
{
    /// <summary>
    /// Holds null until the first constructor runs, and later instances do not replace it.
    /// </summary>
    public static DimensionHelper Instance { get; private set; } = null!;

    private readonly ILoginService loginService;
    private readonly IPermissionsManager permissionsManager;
    private readonly IShowMessage showService;
    private readonly IFunctionalitiesService functionalities;
    private readonly IModuleLicenceCodeProvider licenceCodeProvider;

    public DimensionHelper(ILoginService loginService, IPermissionsManager permissionsManager, IShowMessage showService, IFunctionalitiesService functionalities, IModuleLicenceCodeProvider licenceCodeProvider)
    {
        SetSingletonInstance();
        this.loginService = loginService;
        this.permissionsManager = permissionsManager;
        this.showService = showService;
        this.functionalities = functionalities;
        this.licenceCodeProvider = licenceCodeProvider;
    }

    private void SetSingletonInstance()
    {
        // Keeps the first instance, so a second construction leaves Instance pointing at the
        // earlier object.
        if (Instance != null)
        {
            return;
        }

        Instance = this;
    }

    public bool VerifyLicence()
    {
        // Asks whether the dimensioning functionality is available under this module's licence
        // code. If it is not, a warning box is shown and false is returned.
        if (!functionalities.IsModuleFunctionalityAvailable(licenceCodeProvider.ModuleLicenceCode, "DIM_RMK"))
        {
            showService.ShowMessage(
                "Funkcjonalność wymiarowania planów RMK nie jest dostępna.",
                "Wymiarowanie planu",
                PossibleResults.Ok,
                MessageType.Warning,
                MessageResult.Ok);
            
            return false;
        }

        return true;
    }

    public bool VerfiyPermision()
    {
        // Checks the current user against the access rule string. Without access, an error box is
        // shown and false is returned.
        if (!this.permissionsManager.VerifyAccess(loginService.CurrentUser, "{'Symfonia':'DOK_WYB','SymfoniaERP':'DOK_WYB'}"))
        {
            this.showService.ShowError("Nie masz nadanych praw do obsługi tej funkcji programu.\n" +
                "W celu zmiany praw zwróć się do administratora systemu.", "Brak uprawnień");
            return false;
        }

        return true;
    }

    public void ShowDimensioningDialog(List<BillingPlanId> billingPlanIds, object? owner = null) 
    {
        // Select is deferred, so this mapping runs only when the window factory enumerates the
        // sequence.
        var rmkPlanDocumentIds = billingPlanIds.Select<BillingPlanId, RmkPlanId>(x =>
        {
            // A plan with an empty creation document is identified by its own Id. Any other plan
            // is identified by its parent document year, parent document and record ids.
            return x.IsBillingPlanWithEmptyCreationDocument
                ? new RmkPlanGuid(x.Id)
                : new RmkPlanDocumentId(x.ParentDocumentYearId, x.ParentDocumentId, x.RecordDocumentId);
        });

        var dialog = DimensioningUIHelper.CreateDimensioningRmkWindow(rmkPlanDocumentIds);
        dialog.Title = "Wymiarowanie planu RMK";
        dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        // An owner that is not a WPF Window, including null, leaves the dialog without an owner.
        dialog.Owner = owner as Window;
        // Blocks until the window closes, and the dialog result is discarded.
        dialog.ShowDialog();
    }
}
