using System.Collections.Generic;
using System.Linq;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.Interfaces.Services;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// The choice of a record that corrects a plan.
    /// </summary>
    public class PlanCorrectionViewModel : ViewModelBase
    {
        private readonly IBillingPlanService billingPlanService;
        private IList<DocumentRecord> entries = new List<DocumentRecord>();
        private DocumentRecord selectedEntry;

        public PlanCorrectionViewModel(IBillingPlanService billingPlanService) => this.billingPlanService = billingPlanService;

        public IList<DocumentRecord> Entries
        {
            get => this.entries;
            private set => this.SetProperty(ref this.entries, value);
        }

        public DocumentRecord SelectedEntry
        {
            get => this.selectedEntry;
            set => this.SetProperty(ref this.selectedEntry, value);
        }

        /// <param name="documentPosition">Host ids of the records that already correct the plan.</param>
        /// <param name="recordId">The plan's own record, which the host leaves out by the plan's document.</param>
        public void InitializeViewModel(BillingPlan currentBillingPlan, IEnumerable<int> documentPosition, int recordId) =>
            this.Entries = this.billingPlanService.GetCorrectionRecords(currentBillingPlan, documentPosition.ToList());
    }
}
