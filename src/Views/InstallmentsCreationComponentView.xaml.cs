/*
 * User control for setting up installments, whose billing accounts grid changes its first column
 * with the view model's installment account type. It fills the account-type and rounding combo
 * boxes from static tables of labels keyed by enum value. The first DataContext becomes the view
 * model: the control listens for its InstallmentAccountType changes and gives it callbacks that
 * refresh the grid totals. Every type change rebuilds the grid columns, and the Value footer shows
 * the view model's remaining amount.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;

namespace Sage.PL.RMK.ViewLayer.Views
{
    /// <summary>
    /// Interaction logic for InstallmentsCreationComponentView.xaml
    /// </summary>
    public partial class InstallmentsCreationComponentView: UserControl
    {
        /// <summary>
        /// Static, so all instances share these tables, and the combo box items are their key/value
        /// pairs.
        /// </summary>
        private static readonly Dictionary<InstallmentAccountType, string> installmentAccountTypeSource = new Dictionary<InstallmentAccountType, string>
        {
            { InstallmentAccountType.Percentage, "procentowo" },
            { InstallmentAccountType.Weight, "wagowo" },
            { InstallmentAccountType.ValueType, "kwotowo" }
        };
        
        private static readonly Dictionary<BillingPlanRounding, string> roundingKindSource = new Dictionary<BillingPlanRounding, string>
        {
            { BillingPlanRounding.MinIndex, "pierwsza rata" },
            { BillingPlanRounding.MaxIndex, "ostatnia rata" }
        };

        private InstallmentsCreationComponentViewModel viewModel;

        public InstallmentsCreationComponentView()
        {
            InitializeComponent();

            // This is attached after InitializeComponent, so it only fires for DataContext set
            // later, such as by a parent binding.
            DataContextChanged += OnDataContextChanged;

            InstallmentAccountTypeComboBoxEdit.ItemsSource = installmentAccountTypeSource;
            RoundingComboBoxEdit.ItemsSource = roundingKindSource;


        }


        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the first DataContext is adopted; later DataContext changes are ignored.
            DataContextChanged -= OnDataContextChanged;

            viewModel = (InstallmentsCreationComponentViewModel) e.NewValue;


            // Removing before adding keeps one subscription, even if this view model was already
            // hooked.
            viewModel.PropertyChanged -= ViewModelOnPropertyChanged;
            viewModel.PropertyChanged += ViewModelOnPropertyChanged;

            viewModel.UpdateTotalSummary = UpdateSummary;
            viewModel.UpdateAutomaticAccountSummary = UpdateAutomaticAccountSummary;

            UpdateBillingAccountsGridColumns(viewModel);

        }

        /// <summary>
        /// The grid has two base columns, and a mode with its own input adds a third at index 0.
        /// Amount mode makes Value editable and removes any extra column. Percentage and weight
        /// modes lock Value and insert their column, replacing any column already at index 0. For
        /// example, going from percentage (3 columns) to weight removes "%" and inserts "Waga",
        /// leaving 3 columns, and going on to amount mode leaves 2.
        /// </summary>
        private void UpdateBillingAccountsGridColumns(InstallmentsCreationComponentViewModel vm)
        {
            if (vm.InstallmentAccountType == InstallmentAccountType.ValueType)
            {
                ToggleValueColumnReadonly(false);
                // With two columns there is no extra column to remove.
                if (BillingAccountsGrid.Columns.Count == 2)
                {
                    return;
                }
                BillingAccountsGrid.Columns.RemoveAt(0);
                return;
            }

            if (vm.InstallmentAccountType == InstallmentAccountType.Percentage)
            {
                ToggleValueColumnReadonly(true);

                var percentageCol = new DevExpress.Xpf.Grid.GridColumn
                {
                    Header = "%",
                    FieldName = "Percentage",
                    VisibleIndex = 0,
                    EditSettings = new TextEditSettings()
                    {
                        Mask = "N",
                        MaskType = DevExpress.Xpf.Editors.MaskType.Numeric,
                        MaskUseAsDisplayFormat = true
                    }
                };
                // A fresh column is built on every call, because the one at index 0 may belong to
                // another mode.
                if (BillingAccountsGrid.Columns.Count == 2)
                {
                    BillingAccountsGrid.Columns.Insert(0, percentageCol);
                    return;
                }
                BillingAccountsGrid.Columns.RemoveAt(0);
                BillingAccountsGrid.Columns.Insert(0, percentageCol);
            }

            if (vm.InstallmentAccountType == InstallmentAccountType.Weight)
            {
                ToggleValueColumnReadonly(true);

                var weightCol = new DevExpress.Xpf.Grid.GridColumn
                {
                    Header = "Waga",
                    FieldName = "Weight",
                    VisibleIndex = 0,
                    EditSettings = new TextEditSettings()
                    {
                        Mask = "N",
                        MaskType = DevExpress.Xpf.Editors.MaskType.Numeric,
                        MaskUseAsDisplayFormat = true
                    }
                };
                if (BillingAccountsGrid.Columns.Count == 2)
                {
                    BillingAccountsGrid.Columns.Insert(0, weightCol);
                    return;
                }
                BillingAccountsGrid.Columns.RemoveAt(0);
                BillingAccountsGrid.Columns.Insert(0, weightCol);
            }

        }


        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes do not affect the column layout.
            if (string.Equals(e.PropertyName, nameof(InstallmentsCreationComponentViewModel.InstallmentAccountType)))
            {
                if (sender is InstallmentsCreationComponentViewModel vm)
                {
                    UpdateBillingAccountsGridColumns(vm);
                }
                 
            }

        }

        private void ToggleValueColumnReadonly(bool readOnly)
        {
            // GetColumnByFieldName relies on the XAML defining a column bound to Value.
            this.BillingAccountsGrid.Columns.GetColumnByFieldName("Value").ReadOnly = readOnly;
        }


        private void BillingAccountsGrid_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
            if (viewModel == null)
                return;

            // For Value, the total shows the remaining amount instead of the sum of the entered
            // values.
            if (e.Item.FieldName == "Value")
                e.TotalValue = viewModel.GetRemainingValue();
        }

        private void UpdateSummary()
        {

            // This makes the grid run its summary again, and so call CustomSummary above.
            this.BillingAccountsGrid.UpdateTotalSummary();


        }

        private void UpdateAutomaticAccountSummary()
        {
            this.AutomaticAccountingGridControl.UpdateTotalSummary();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Keyboard input starts in the year editor when the control loads.
            this.YearSpinEdit.Focus();
        }
    }
}
