/*
 * Grid column that carries an optional date set at construction. The parameterless constructor
 * leaves the date null.
 */
using System;
using DevExpress.Xpf.Grid;

namespace Sage.PL.RMK.ViewLayer.Views;

internal class AdditionalColumn : GridColumn
{
    public DateTime? Date { get; }

    public AdditionalColumn(DateTime? date) => Date = date;

    public AdditionalColumn()
    {
    }
}
