using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.Interfaces.Services;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// The new plan wizard: step 1 the criteria, step 2 the installments made from them; Apply saves
    /// the plan.
    /// </summary>
    public class NewPlanMasterViewModel : ViewModelBase
    {
        /// <summary>
        /// The plan made by the last InitializeBillingPlan; null until then.
        /// </summary>
        public BillingPlan billingPlan;

        private readonly IBillingPlanService billingPlanService;
        private readonly ICheckErrorsService checkErrorsService;
        private BillingPlanCreationDocument creationDocument;

        public NewPlanMasterViewModel(InstallmentsCreationComponentViewModel installmentsCreationComponentViewModel,
            UnitBillingPlanComponentViewModel unitBillingPlanComponentViewModel, IBillingPlanService billingPlanService,
            ICheckErrorsService checkErrorsService)
        {
            this.InstallmentsCreationComponentViewModel = installmentsCreationComponentViewModel;
            this.UnitBillingPlanComponentViewModel = unitBillingPlanComponentViewModel;
            this.billingPlanService = billingPlanService;
            this.checkErrorsService = checkErrorsService;
            this.ApplyCommand = new DelegateCommand(this.Apply);
        }

        public InstallmentsCreationComponentViewModel InstallmentsCreationComponentViewModel { get; }

        public UnitBillingPlanComponentViewModel UnitBillingPlanComponentViewModel { get; }

        /// <summary>
        /// Saves the plan after the errors and warnings question.
        /// </summary>
        public DelegateCommand ApplyCommand { get; }

        /// <param name="recordId">The record the plan is made from; 0 for a BO plan.</param>
        public void SetCreationDocument(BillingPlanCreationDocument document, int recordId)
        {
            this.creationDocument = document;
            this.UnitBillingPlanComponentViewModel.SetRecordId(recordId);
        }

        /// <summary>
        /// Criteria from the document: 12 installments from its month, all on one account.
        /// </summary>
        public void InitializeInstallmentsCreationComponentViewModel() =>
            this.InstallmentsCreationComponentViewModel.InitWithStartData(this.creationDocument, this.creationDocument.Date, 12, 1);

        public void InitializeBillingPlan()
        {
            this.billingPlan = this.billingPlanService.CreateBillingPlan(this.creationDocument, this.InstallmentsCreationComponentViewModel.GetCriteria());
            this.UnitBillingPlanComponentViewModel.SetBillingPlan(this.billingPlan);
        }

        /// <summary>
        /// Back on step 1: the plan is made again from the criteria when the user continues.
        /// </summary>
        public void SetInitializedBillingPlan() => this.billingPlan = null;

        public bool HasCorrectionDocuments() => this.billingPlan?.CorrectionDocuments.Count > 0;

        public void ClearCorrectionDocuments() => this.billingPlan?.CorrectionDocuments.Clear();

        public override void Dispose()
        {
            this.InstallmentsCreationComponentViewModel.Dispose();
            this.UnitBillingPlanComponentViewModel.Dispose();
        }

        private void Apply()
        {
            this.UnitBillingPlanComponentViewModel.ApplyChanges();
            var errors = new List<string>();
            var warnings = new List<string>();
            if (this.billingPlan.Installments.SelectMany(x => x.Accounts).Any(x => string.IsNullOrWhiteSpace(x.Account)))
            {
                errors.Add("Nie wskazano konta dla części raty.");
            }

            var remainingValue = this.creationDocument.Amount.Value + this.billingPlan.CorrectionDocuments.Sum(this.billingPlan.SignedValue) -
                                 this.billingPlan.Installments.Sum(x => x.Value);
            if (remainingValue != 0)
            {
                warnings.Add($"Pozostała wartość do rozliczenia: {remainingValue:N2}.");
            }

            if (!this.checkErrorsService.AllowContinue(errors, warnings, "Zapis planu"))
            {
                return;
            }

            this.UnitBillingPlanComponentViewModel.SaveBillingPlan();
        }
    }
}
