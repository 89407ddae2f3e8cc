/*
 * Lists the dialogs, windows and views the module's view models open, and the switch between the
 * master view's two components; RmkModule resolves one RmkModuleNavigator and registers that same
 * instance under this interface and under its own type, so every consumer shares it.
 */
using System;
using System.Collections.Generic;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.BillingPlanCorrectionDocument;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.Interfaces.Models;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ApplicationLayer.Interfaces
{
    /// <summary>
    /// Opens the module's dialogs, windows and views, and switches the active component.
    /// </summary>
    public interface IRmkModuleNavigator
    {
        /// <summary>
        /// This and the next method match the two values of RmkViewComponentType.
        /// </summary>
        void SwitchToRmkPlanCreationView();

        void SwitchToRmkPlanPreviewView();

        int? ShowConfigureRmkAccountsDialog();

        void ShowNewPlanDialog(DocumentRecord selectedRecord);

        void ShowNewBoPlanDialog(BillingPlanCreationDocument billingPlanCreationDocument);

        bool? ShowPlanPreviewSettingsDialog(PlanPreviewSettingsViewModel planPreviewSettingsViewModel);

        bool? ShowPrintOrExportSettingsDialog(PrintOrExportViewModel printOrExportViewModel);

        (DateTime? period, DateTime? date) ShowInsertPeriodDialog(List<DateTime> periods);

        BillingPlanCorrectionDocumentSnapshot ShowPlanCorrectionView(IEnumerable<int> documentPosition, int recordId, BillingPlan currentBillingPlan);

        /// <summary>
        /// The month defaults to null; BillingCreationViewModel keeps its bill command disabled
        /// until a month is set.
        /// </summary>
        bool? ShowBillingCreationDialog(IList<BillingPlanRecord> selectedPlans, DateTime? selectedMonth = null);

        void ShowBoBilingPlanCreationDialog(DocumentRecord selectedRecord);

        /// <summary>
        /// readOnly defaults to false when callers omit it.
        /// </summary>
        void ShowUnitBillingPlanDialog(BillingPlanId billingPlanId, int recordId, bool readOnly = false);

        void BillingConfirmationDialog();

        void ShowSelectAccountFromPlanView(AccountIdentifier account, Action<AccountIdentifier> onAccountSelected);

        void OpenBillingDocument(int billingDocumentId, int billingDocumentYearId);

        void ShowBoBilingPlanCreationDialogForPreview(string accountFullNumber, string description, DateTime date, DocumentSide side, decimal amount);

        /// <summary>
        /// Takes the same parameters as IBillingPlanDimensioningUIService.ShowDimensioningDialog;
        /// owner defaults to null.
        /// </summary>
        void ShowDimensioningWindow(List<BillingPlanId> billingPlanIds, object owner = null);

        /// <summary>
        /// Takes the rows EditGroupBillingPlanViewModel.SelectedPlans can hold; readOnly defaults
        /// to false.
        /// </summary>
        void ShowGroupBillingPlanDialog(IEnumerable<BillingPlanRecord> selectedPlans, bool readOnly = false);

        void ShowRMKDeletingFalseValidationMessage(string documentName, DateTime? documentDate);
    }
}
