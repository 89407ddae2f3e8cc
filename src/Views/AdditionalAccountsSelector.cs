/*
 * Returns the single configured template for tree list rows that hold either kind of period
 * additional accounting, and defers to the base selector for everything else.
 */
using DevExpress.Xpf.Grid.TreeList;
using Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Sage.PL.RMK.ViewLayer.Views;

public class AdditionalAccountsSelector : DataTemplateSelector
{
    public DataTemplate? Template { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // An item that is not TreeListRowData yields a null row, which matches neither type.
        var rowObject = (item as TreeListRowData)?.Row;

        if (rowObject is PeriodAutomaticAdditionalAccountings || 
            rowObject is PeriodOnDemandAdditionalAccounting)
        {
            return Template;
        }

        return base.SelectTemplate(item, container);
    }
}
