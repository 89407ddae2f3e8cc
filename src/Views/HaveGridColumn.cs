/*
 * Subclass of AdditionalColumn with no members of its own. Only its type distinguishes it.
 */
using System;

namespace Sage.PL.RMK.ViewLayer.Views;

class HaveGridColumn : AdditionalColumn
{
    public HaveGridColumn(DateTime? date) : base(date)
    {
    }

    public HaveGridColumn()
    {
    }
}
