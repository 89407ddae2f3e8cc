using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Events;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.BusinessLayer.Enums;
using Sage.PL.FK.Api.BusinessLayer.Models;
using Sage.PL.FK.Api.Interfaces.Services;
using Sage.PL.RMK.ApplicationLayer.DTOs;
using Sage.PL.RMK.ApplicationLayer.Events;
using Sage.PL.RMK.ApplicationLayer.Helpers;
using Sage.PL.RMK.ApplicationLayer.Interfaces;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// The preview component: the plans from the host under their accounts, with what can be done
    /// to them.
    /// </summary>
    public class RmkPlanPreviewComponentViewModel : ViewModelBase
    {
        private readonly IBillingPlanService billingPlanService;
        private readonly IChartOfAccountsService chartOfAccountsService;
        private readonly IRmkModuleNavigator moduleNavigator;
        private readonly IEventAggregator eventAggregator;
        private readonly SubscriptionToken billingPlanSavedToken;
        private ObservableCollection<BillingPlanRecord> planDetails = new ObservableCollection<BillingPlanRecord>();
        private PreviewSettingsDto previewSettings = new PreviewSettingsDto();
        private bool isLoading;

        public RmkPlanPreviewComponentViewModel(IBillingPlanService billingPlanService, IChartOfAccountsService chartOfAccountsService,
            IRmkModuleNavigator moduleNavigator, IEventAggregator eventAggregator)
        {
            this.billingPlanService = billingPlanService;
            this.chartOfAccountsService = chartOfAccountsService;
            this.moduleNavigator = moduleNavigator;
            this.eventAggregator = eventAggregator;
            this.billingPlanSavedToken = eventAggregator.GetEvent<BillingPlanSavedEvent>().Subscribe(id => _ = this.ReloadAsync());
            this.EditBillingPlanCommand = new DelegateCommand<BillingPlanRecord>(x => this.ShowUnitBillingPlan(x, false));
            this.PreviewBillingPlanCommand = new DelegateCommand<BillingPlanRecord>(x => this.ShowUnitBillingPlan(x, true));
        }

        public event Action<ReportRangeType> PrintDataAction;

        public event Action<PrintOrExportSettings> ExportToExcelAction;

        /// <summary>
        /// Plan rows and the account rows above them.
        /// </summary>
        public ObservableCollection<BillingPlanRecord> PlanDetails
        {
            get => this.planDetails;
            private set => this.SetProperty(ref this.planDetails, value);
        }

        /// <summary>
        /// The grid's selection, kept in step with the check boxes by the view.
        /// </summary>
        public ObservableCollection<BillingPlanRecord> PlanDetailsSelected { get; } = new ObservableCollection<BillingPlanRecord>();

        public PreviewSettingsDto PreviewSettings
        {
            get => this.previewSettings;
            set => this.SetProperty(ref this.previewSettings, value);
        }

        public bool IsLoading
        {
            get => this.isLoading;
            private set => this.SetProperty(ref this.isLoading, value);
        }

        /// <summary>
        /// True while the view expands nodes.
        /// </summary>
        public bool IsExpanding { get; set; }

        /// <summary>
        /// The month of the month column the menu was opened on; null on other columns.
        /// </summary>
        public DateTime? FocusedBillingColumnMonth { get; set; }

        public string PrintHeader => $"Plany rozliczeń RMK na dzień {DateTime.Today:dd.MM.yyyy}";

        public DelegateCommand<BillingPlanRecord> EditBillingPlanCommand { get; }

        public DelegateCommand<BillingPlanRecord> PreviewBillingPlanCommand { get; }

        /// <summary>
        /// A Have and a Due column for each month of the plans.
        /// </summary>
        public IEnumerable<AdditionalFieldsDefinition> GetAdditionalFieldsDefinitions() =>
            this.billingPlanService.GetAdditionalFieldsDefinitions();

        public async Task ReloadAsync()
        {
            this.IsLoading = true;
            var records = await Task.Run(this.LoadRecords);
            this.PlanDetails = new ObservableCollection<BillingPlanRecord>(records);
            this.IsLoading = false;
        }

        public void ConfirmBillingPlans(IList<BillingPlanId> billingPlanIds)
        {
            this.billingPlanService.SetConfirmed(billingPlanIds, true);
            _ = this.ReloadAsync();
        }

        public void UnlockBillingPlans(IList<BillingPlanId> billingPlanIds)
        {
            this.billingPlanService.SetConfirmed(billingPlanIds, false);
            _ = this.ReloadAsync();
        }

        /// <summary>
        /// Deletes the plans; each plan with billed periods is refused with a message.
        /// </summary>
        public void DeleteBillingPlans(IList<BillingPlanId> billingPlanIds)
        {
            foreach (var billingPlanId in billingPlanIds)
            {
                var document = this.billingPlanService.GetBillingPlan(billingPlanId)?.CreationDocument;
                if (document != null && !this.billingPlanService.DeleteBillingPlan(billingPlanId))
                {
                    this.moduleNavigator.ShowRMKDeletingFalseValidationMessage(document.DocumentNumber, document.Date);
                }
            }
        }

        public void ShowPreviewSettings()
        {
            var settingsViewModel = new PlanPreviewSettingsViewModel(this.PreviewSettings);
            if (this.moduleNavigator.ShowPlanPreviewSettingsDialog(settingsViewModel) == true)
            {
                this.PreviewSettings = settingsViewModel.Settings;
            }
        }

        public void Print()
        {
            var settings = this.AskPrintOrExportSettings();
            if (settings != null)
            {
                this.PrintDataAction?.Invoke(settings.Range);
            }
        }

        public void Export()
        {
            var settings = this.AskPrintOrExportSettings();
            if (settings != null)
            {
                this.ExportToExcelAction?.Invoke(settings);
            }
        }

        /// <summary>
        /// Opens the group modification of the selected plan rows.
        /// </summary>
        public void ModifyGroup() =>
            this.moduleNavigator.ShowGroupBillingPlanDialog(this.PlanDetailsSelected.Where(x => string.IsNullOrEmpty(x.AccountNumber)).ToList());

        public override void Dispose() =>
            this.eventAggregator.GetEvent<BillingPlanSavedEvent>().Unsubscribe(this.billingPlanSavedToken);

        /// <summary>
        /// The settings chosen in the print and export dialog; null when it is cancelled.
        /// </summary>
        private PrintOrExportSettings AskPrintOrExportSettings()
        {
            var printOrExportViewModel = new PrintOrExportViewModel();
            return this.moduleNavigator.ShowPrintOrExportSettingsDialog(printOrExportViewModel) == true ? printOrExportViewModel.Settings : null;
        }

        /// <summary>
        /// Opens the plan of a plan row; an account row holds no plan and opens nothing.
        /// </summary>
        private void ShowUnitBillingPlan(BillingPlanRecord record, bool readOnly)
        {
            if (string.IsNullOrEmpty(record.AccountNumber))
            {
                this.moduleNavigator.ShowUnitBillingPlanDialog(record.GetBillingPlanId(), record.RecordId ?? 0, readOnly);
            }
        }

        /// <summary>
        /// The host's plan rows, and a row for each of their accounts and the accounts above them.
        /// An account row is confirmed when every plan below it is, unconfirmed when none is, and
        /// neither (null) otherwise.
        /// </summary>
        private List<BillingPlanRecord> LoadRecords()
        {
            var plans = this.billingPlanService.GetBillingPlanRecords();
            var chart = this.chartOfAccountsService.GetAccounts().ToDictionary(x => x.Number);
            var accountRows = new Dictionary<string, BillingPlanRecord>();
            var confirmedStates = new Dictionary<string, HashSet<bool>>();
            foreach (var plan in plans)
            {
                for (var number = plan.ParentAccountNumber; number != null; number = accountRows[number].ParentAccountNumber)
                {
                    if (!accountRows.ContainsKey(number))
                    {
                        chart.TryGetValue(number, out var account);
                        accountRows[number] = new BillingPlanRecord
                        {
                            Id = number,
                            AccountNumber = number,
                            Account = account == null ? number : $"{number} : {account.Name}",
                            ParentAccountNumber = account?.ParentNumber
                        };
                        confirmedStates[number] = new HashSet<bool>();
                    }

                    confirmedStates[number].Add(plan.IsConfirmed == true);
                }
            }

            foreach (var accountRow in accountRows.Values)
            {
                var states = confirmedStates[accountRow.AccountNumber];
                accountRow.IsConfirmed = states.Count == 1 ? states.Single() : (bool?)null;
            }

            return accountRows.Values.Concat(plans).ToList();
        }
    }
}
