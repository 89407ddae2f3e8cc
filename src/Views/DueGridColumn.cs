/*
 * Subclass of AdditionalColumn with no members of its own. Only its type distinguishes it.
 */
using System;

namespace Sage.PL.RMK.ViewLayer.Views;

class DueGridColumn : AdditionalColumn
{
    public DueGridColumn(DateTime? date) : base(date)
    {
    }

    public DueGridColumn()
    {
    }
}
