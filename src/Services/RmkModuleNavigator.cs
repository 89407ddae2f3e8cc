/*
 * Opens the RMK module's windows and dialogs and switches its main view. Each dialog method
 * resolves a view from the service factory and seeds the view or its view model with the caller's
 * data. The view then goes to the shell navigator in one of two ways. Either it is shown as a
 * dialog whose result is read back before the view is disposed, or ShowViewAsync is given a
 * factory delegate that builds it. View switching works by publishing ComponentChangedEvent,
 * account selection and document opening go through the FK navigator, and the static Instance
 * exposes the last constructed navigator inside the assembly.
 */
using Prism.Events;
using Sage.PL.Common.Interfaces;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.BillingPlanCorrectionDocument;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.Interfaces.DTO;
using Sage.PL.FK.Api.Interfaces.Models;
using Sage.PL.FK.Api.Interfaces.Services;
using Sage.PL.FK.Api.ViewLayer.Interfaces.Services;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.RMK.ApplicationLayer.Events;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using Sage.PL.RMK.ViewLayer.Views;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Sage.PL.RMK.ViewLayer.Services
{
    public class RmkModuleNavigator : IRmkModuleNavigator
    {
        /// <summary>
        /// Each constructor call sets this, so it points to the most recently constructed
        /// navigator, and it stays null until one is built.
        /// </summary>
        internal static RmkModuleNavigator Instance { get; private set; }

        private readonly IServiceFactory serviceFactory;
        private readonly IShellNavigator2 shellNavigator;
        private readonly IEventAggregator eventAggregator;
        private readonly IFkNavigator fkNavigator;

        public RmkModuleNavigator(IServiceFactory serviceFactory, IShellNavigator2 shellNavigator, IEventAggregator eventAggregator, IFkNavigator fkNavigator)
        {
            SetSingletonInstance();

            this.serviceFactory = serviceFactory;
            this.shellNavigator = shellNavigator;
            this.eventAggregator = eventAggregator;
            this.fkNavigator = fkNavigator;
        }

        private void SetSingletonInstance()
        {
            Instance = this;
        }

        public void SwitchToRmkPlanCreationView()
        {
            // Nothing here changes the view directly; whichever subscribers handle
            // ComponentChangedEvent react to the published component type.
            eventAggregator.GetEvent<ComponentChangedEvent>().Publish(RmkViewComponentType.RmkPlanCreationComponent);
        }

        public void SwitchToRmkPlanPreviewView()
        {
            eventAggregator.GetEvent<ComponentChangedEvent>().Publish(RmkViewComponentType.RmkPlanPreviewComponent);
        }

        public int? ShowConfigureRmkAccountsDialog()
        {
            // The view is disposed when the using block ends, after ShowDialog returns; the dialog
            // result is not read, and the method returns 0 in every case.
            using (var accountsView = serviceFactory.Resolve<AccountsView>())
            {
                shellNavigator.ShowDialog(accountsView, new OpenViewParams()
                {
                    Title = "Konta RMK",
                    WindowLayoutType = Sage.PL.App.Interfaces.Enums.WindowLayoutType.Tool
                });
            }
            return 0;
        }

        public void ShowNewPlanDialog(DocumentRecord selectedRecord)
        {
            // ShowViewAsync receives a factory delegate rather than a finished view, so resolving
            // the view and building the creation document both happen inside that delegate.
            shellNavigator.ShowViewAsync<NewPlanMasterView>(() =>
            {
                var newPlanMasterView = serviceFactory.Resolve<NewPlanMasterView>();
                var vm = newPlanMasterView.ViewModel;

                // Amount is read through .Value, so a record whose Amount is null throws
                // InvalidOperationException; the amount becomes Money in the base currency, and
                // the parent account number becomes the DocumentAccount.
                var command = BillingPlanCreationDocument.New(selectedRecord.DocumentId,
                    selectedRecord.RecordId, selectedRecord.DocumentYearId,
                    new Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.Utils.Money(selectedRecord.Amount.Value, Currency.Base), selectedRecord.Side,
                    new DocumentAccount(selectedRecord.ParentAccountNumber),
                    selectedRecord.DocumentDate, selectedRecord.DocumentNumber, false);

                // The record's Id goes along with the document; the BO variant below passes 0 here
                // instead.
                vm.SetCreationDocument(command, selectedRecord.Id);

                return newPlanMasterView;
            }, new FkOpenViewParams()
            {
                Title = "Nowy plan"
            });
        }

        public void ShowNewBoPlanDialog(BillingPlanCreationDocument billingPlanCreationDocument)
        {
            shellNavigator.ShowViewAsync<NewPlanMasterView>(() =>
            {
                var newPlanMasterView = serviceFactory.Resolve<NewPlanMasterView>();
                // The caller supplies an already built creation document, and the record id is
                // fixed at 0.
                newPlanMasterView.ViewModel.SetCreationDocument(billingPlanCreationDocument, 0);
                return newPlanMasterView;
            }, new FkOpenViewParams()
            {
                Title = "Nowy plan BO"
            });
        }

        public bool? ShowPlanPreviewSettingsDialog(PlanPreviewSettingsViewModel planPreviewSettingsViewModel)
        {
            using (var planPreviewView = serviceFactory.Resolve<PlanPreviewSettingsView>())
            {
                // The caller's view model becomes the DataContext, so whatever the dialog edits is
                // left on that object, and the raw ShowDialog result is returned.
                planPreviewView.DataContext = planPreviewSettingsViewModel;

                return shellNavigator.ShowDialog(planPreviewView, new OpenViewParams()
                {
                    Title = "Ustawienia",
                    WindowLayoutType = Sage.PL.App.Interfaces.Enums.WindowLayoutType.Dialog
                });
            }
        }

        public bool? ShowPrintOrExportSettingsDialog(PrintOrExportViewModel printOrExportViewModel)
        {
            using (var printOrExportView = serviceFactory.Resolve<PrintOrExportView>())
            {
                printOrExportView.DataContext = printOrExportViewModel;

                return shellNavigator.ShowDialog(printOrExportView, new OpenViewParams()
                {
                    Title = "Eksportuj / Drukuj",
                    WindowLayoutType = Sage.PL.App.Interfaces.Enums.WindowLayoutType.Dialog
                });
            }
        }

        public (DateTime? period, DateTime? date) ShowInsertPeriodDialog(List<DateTime> periods)
        {
            using (var insertPeriodView = serviceFactory.Resolve<InsertPeriodView>())
            {
                // The cast throws InvalidCastException if the resolved view's DataContext is not
                // an InsertPeriodViewModel.
                var vm = (InsertPeriodViewModel)insertPeriodView.DataContext;

                vm.SetPeriods(periods);

                var showDialogResult = shellNavigator.ShowDialog(insertPeriodView, new OpenViewParams()
                {
                    Title = "Wstaw nowy okres",
                    WindowLayoutType = Sage.PL.App.Interfaces.Enums.WindowLayoutType.Dialog
                });

                // Only an explicit false gives (null, null); a true or null result returns the
                // view's Result as the first element and the view model's SelectedPeriod as the
                // second, both read before the view is disposed.
                if (showDialogResult == false)
                {
                    return (null, null);
                }

                return (insertPeriodView.Result, vm.SelectedPeriod);
            }
        }

        public BillingPlanCorrectionDocumentSnapshot? ShowPlanCorrectionView(IEnumerable<int> documentPosition,
            int recordId, BillingPlan currentBillingPlan)
        {
            using (var planCorrectionView = serviceFactory.Resolve<PlanCorrectionView>())
            {
                planCorrectionView.InitializeView(currentBillingPlan, documentPosition, recordId);


                var showDialogResult = shellNavigator.ShowDialog(planCorrectionView, new OpenViewParams()
                {
                    Title = "Korekta",
                    WindowLayoutType = Sage.PL.App.Interfaces.Enums.WindowLayoutType.Tool
                });

                // As with the period dialog, only false yields null; otherwise the view's Snapshot
                // is read while the view is still undisposed.
                if (showDialogResult == false)
                {
                    return null;
                }

                return planCorrectionView.Snapshot;
            }
        }

        public bool? ShowBillingCreationDialog(IList<BillingPlanRecord> selectedPlans, DateTime? selectedMonth = null)
        {
            var billingCreationDialog = serviceFactory.Resolve<BillingCreationView>();
            // The optional month defaults to null and is passed on unchanged together with the
            // selected plans.
            billingCreationDialog.SetInitialData(selectedPlans, selectedMonth);
            return shellNavigator.ShowDialog(billingCreationDialog, new OpenViewParams()
            {
                Title = "Tworzenie rozliczeń",
                WindowLayoutType = Sage.PL.App.Interfaces.Enums.WindowLayoutType.Dialog
            });
        }

        public void ShowBoBilingPlanCreationDialog(DocumentRecord selectedRecord)
        {
            var billingPlanWithoutDocumentCreationView =
                serviceFactory.Resolve<BillingPlanWithoutDocumentCreationView>();
            billingPlanWithoutDocumentCreationView.Initialize(selectedRecord);

            // The view is shown with ShowWindow and a SingleWindow layout, and nothing is
            // returned; the preview variant below opens the same view type with ShowDialog.
            shellNavigator.ShowWindow(billingPlanWithoutDocumentCreationView, new OpenViewParams()
            {
                Title = "Zapis BO dla RMK",
                WindowLayoutType = Sage.PL.App.Interfaces.Enums.WindowLayoutType.SingleWindow
            });
        }


        public void ShowUnitBillingPlanDialog(BillingPlanId billingPlanId, int recordId, bool readOnly = false)
        {
            shellNavigator.ShowViewAsync<EditUnitBillingPlanView>(() =>
            {
                EditUnitBillingPlanView view = serviceFactory.Resolve<EditUnitBillingPlanView>();
                var vm = view.DataContext as EditUnitBillingPlanViewModel;
                // If the resolved view's DataContext is not an EditUnitBillingPlanViewModel, the
                // view is returned without the plan, record id or flags being set.
                if (vm != null)
                {
                    // Plan and record id go to the nested Vm, ReadOnly is set on the outer view
                    // model, and CanDisplayDimension is turned on whenever the view model is
                    // found.
                    vm.Vm.SetBillingPlan(billingPlanId);
                    vm.Vm.SetRecordId(recordId);
                    vm.ReadOnly = readOnly;
                    vm.Vm.CanDisplayDimension = true;
                }

                return view;
            }, new FkOpenViewParams()
            {
                Title = "Jednostkowy plan rozliczeń"
            });
        }

        public void BillingConfirmationDialog()
        {
        }

        public void ShowSelectAccountFromPlanView(AccountIdentifier account, Action<AccountIdentifier> onAccountSelected)
        {
            // A null account passes a null number. The selection callback ignores the id and wraps
            // the chosen number in a new AccountIdentifier, a null onAccountSelected is skipped,
            // and the second callback does nothing.
            fkNavigator.ChooseAccountFromPlan(this, account?.Number, (int id, string number) => onAccountSelected?.Invoke(new AccountIdentifier(number)), () =>
            { });
        }

        public void OpenBillingDocument(int billingDocumentId, int billingDocumentYearId)
        {
            // The argument order differs from this method's own: the year id goes first and the
            // document id last.
            fkNavigator.OpenDocument(billingDocumentYearId, 1, billingDocumentId); // BillingDocumentId i BillingYearId
        }

        public void ShowBoBilingPlanCreationDialogForPreview(string accountFullNumber, string description, DateTime date, DocumentSide side, decimal amount)
        {
            var planCreationView = serviceFactory.Resolve<BillingPlanWithoutDocumentCreationView>();
            // The preview setup takes plain values instead of a DocumentRecord, and the ShowDialog
            // result is discarded.
            planCreationView.InitializeForPreview(accountFullNumber, description, date, side, amount);
            shellNavigator.ShowDialog(planCreationView, new OpenViewParams()
            {
                Title = "Zapis BO dla RMK (podgląd)",
                WindowLayoutType = Sage.PL.App.Interfaces.Enums.WindowLayoutType.Dialog
            });
        }

        public void ShowDimensioningWindow(List<BillingPlanId> billingPlanIds, object owner = null)
        {
            // Dimensioning is delegated entirely to DimensionHelper's shared instance, and owner,
            // null by default, is passed through.
            DimensionHelper.Instance.ShowDimensioningDialog(billingPlanIds, owner);
        }

        public void ShowGroupBillingPlanDialog(IEnumerable<BillingPlanRecord> selectedPlans, bool readOnly = false)
        {
            shellNavigator.ShowViewAsync<EditGroupBillingPlanView>(() =>
            {
                EditGroupBillingPlanView view = serviceFactory.Resolve<EditGroupBillingPlanView>();
                var vm = view.DataContext as EditGroupBillingPlanViewModel;
                if (vm != null)
                {
                    // The creation document is built from fixed values with the final flag true,
                    // where ShowNewPlanDialog passes false; the plans to modify are handed over
                    // separately through SelectedPlans below.
                    var billingPlanCreationCommand = Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.BillingPlanCreationDocument.New(
                    0,
                    0,
                    0,
                    new Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.Utils.Money(100, Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.Currency.Base),
                    new Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.DocumentSide(Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.DocumentSideEnum.Debit),
                    new Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.DocumentAccount("401"),
                    DateTime.Now,
                    "Grupowa modyfikacja",
                    true);
                    vm.InitWithStartData(billingPlanCreationCommand, DateTime.Today, 1, 1);

                    // The removal follows InitWithStartData, so it acts on the list as that call
                    // leaves it, and an empty list is left alone.
                    if (vm.BillingPlanInstallmentAccounts.Count > 0) vm.BillingPlanInstallmentAccounts.RemoveAt(0); // Remove first, deafault only for grouped!;

                    vm.SelectedPlans = selectedPlans;
                    // A freshly resolved UnitBillingPlanComponentViewModel is assigned each time
                    // the view is built.
                    vm.targetBillingPlan = serviceFactory.Resolve<UnitBillingPlanComponentViewModel>();
                }
                return view;
            }, new FkOpenViewParams()
            {
                Title = "Zbiorcza modyfikacja planów"
            });
        }

        public void ShowRMKDeletingFalseValidationMessage(string documentName, DateTime? documentDate)
        {
            // A null documentDate interpolates as an empty string, and a non-null date is
            // formatted with the current culture's default DateTime format, which includes the
            // time.
            string message = $"Nie można usunąć planu RMK dla dokumentu {documentName} z dnia {documentDate}" +
                $" ponieważ plan posiada rozliczone okresy";
            // The error service is resolved from the factory on every call, and DoNotAllowContinue
            // receives the message along with a title.
            serviceFactory.Resolve<ICheckErrorsService>().DoNotAllowContinue(message, "Usuwanie planu");
        }
    }
}
