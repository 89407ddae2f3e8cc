/*
 * Collects an account, description, date, debit or credit side and cost for a plan with no source
 * document. Initialize takes the account from an account row and keeps a callback that closes the
 * view. SetCommand then builds a creation document from these fields, passes it to the navigator's
 * new BO plan dialog and closes the view. Setting ReadOnly disables SetCommand, so a preview shows
 * the values but cannot start the wizard.
 */
using System;
using Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.Utils;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.RMK.ApplicationLayer.Interfaces;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// A BO plan: an opening balance on an account, with no document; "Ustaw" opens the new plan
    /// wizard for it.
    /// </summary>
    public class BillingPlanWithoutDocumentCreationViewModel : ViewModelBase
    {
        private readonly IRmkModuleNavigator moduleNavigator;
        /// <summary>
        /// Null until Initialize runs; Set calls it with ?. so the wizard still opens if Initialize
        /// was skipped, but nothing is closed.
        /// </summary>
        private Action closeView;
        private string accountNumber;
        private string description;
        /// <summary>
        /// Starts at today, so a new plan has a date even if the user never picks one.
        /// </summary>
        private DateTime date = DateTime.Today;
        private DocumentSideEnum documentSide;
        private decimal cost;
        private bool readOnly;

        public BillingPlanWithoutDocumentCreationViewModel(IRmkModuleNavigator moduleNavigator)
        {
            this.moduleNavigator = moduleNavigator;
            // The command checks !ReadOnly only when asked, so the ReadOnly setter must raise
            // CanExecuteChanged.
            this.SetCommand = new DelegateCommand(this.Set, () => !this.ReadOnly);
        }

        public string AccountNumber
        {
            get => this.accountNumber;
            set => this.SetProperty(ref this.accountNumber, value);
        }

        public string Description
        {
            get => this.description;
            set => this.SetProperty(ref this.description, value);
        }

        public DateTime Date
        {
            get => this.date;
            set => this.SetProperty(ref this.date, value);
        }

        public DocumentSideEnum DocumentSide
        {
            get => this.documentSide;
            set
            {
                this.SetProperty(ref this.documentSide, value);
                // IsDebit and IsCredit are both computed from DocumentSide, so both bindings are
                // notified on each change.
                this.OnPropertyChanged(nameof(this.IsDebit));
                this.OnPropertyChanged(nameof(this.IsCredit));
            }
        }

        public bool IsDebit
        {
            get => this.DocumentSide == DocumentSideEnum.Debit;
            set
            {
                // Setting false does nothing; the side changes only when IsDebit or IsCredit is
                // set true, so unchecking one never leaves no side chosen.
                if (value)
                {
                    this.DocumentSide = DocumentSideEnum.Debit;
                }
            }
        }

        public bool IsCredit
        {
            get => this.DocumentSide == DocumentSideEnum.Credit;
            set
            {
                if (value)
                {
                    this.DocumentSide = DocumentSideEnum.Credit;
                }
            }
        }

        public decimal Cost
        {
            get => this.cost;
            set => this.SetProperty(ref this.cost, value);
        }

        /// <summary>
        /// The preview of a saved BO plan: nothing is edited or set.
        /// </summary>
        public bool ReadOnly
        {
            get => this.readOnly;
            set
            {
                this.SetProperty(ref this.readOnly, value);
                // Makes buttons bound to SetCommand check !ReadOnly again.
                this.SetCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// "Ustaw": the creation document, with no document ids, handed to the new plan wizard.
        /// </summary>
        public DelegateCommand SetCommand { get; }

        /// <param name="accountRow">The account row the plan is made on.</param>
        /// <param name="closeView">Closes the view once the wizard is open.</param>
        public void Initialize(DocumentRecord accountRow, Action closeView)
        {
            this.AccountNumber = accountRow.AccountFullNumber;
            this.closeView = closeView;
        }

        private void Set()
        {
            // The amount is put in the base currency; the side, account, date and description are
            // the values bound at the moment Set runs.
            var document = BillingPlanCreationDocument.New(0, 0, 0, new Money(this.Cost, Currency.Base),
                new DocumentSide(this.DocumentSide), new DocumentAccount(this.AccountNumber), this.Date, this.Description, true);
            this.moduleNavigator.ShowNewBoPlanDialog(document);
            // Runs after ShowNewBoPlanDialog returns.
            this.closeView?.Invoke();
        }
    }
}
