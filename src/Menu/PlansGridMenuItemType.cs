namespace Sage.PL.RMK.ViewLayer.Menu
{
    /// <summary>
    /// The items of the plans grid's menu, named as the visibility converter's parameter.
    /// </summary>
    public enum PlansGridMenuItemType
    {
        Bill,
        Unlock,
        Dimension,
        Confirm,
        Delete,
        Edit,
        Preview,
        HideDue,
        ShowDue,
        HideHave,
        ShowHave,
        Document,
        ExpandAll,
        CollapseAll,
        ExpandBranch
    }
}
