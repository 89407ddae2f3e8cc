/*
 * Opens the account chooser on Alt+Down in a grid view. The handler first uses an editable
 * ChoseAccountButtonEdit that is already the view's active editor. Otherwise, when the key comes
 * from such an editor that is not yet active, it shows the editor and opens the chooser after a
 * short wait.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
using Sage.PL.RMK.ViewLayer.Controls;

namespace Sage.PL.RMK.ViewLayer.Behaviors
{
    public class GridViewWithChooseAccountButtonEditBehavior : Behavior<GridDataViewBase>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
        }

        private async void OnPreviewKeyDown(object sender,
            KeyEventArgs e)
        {
            // While Alt is held, WPF reports the real key in SystemKey, so Down is read from
            // there, and Alt must be the only modifier.
            if (!(e is { SystemKey: Key.Down } && e.KeyboardDevice.Modifiers == ModifierKeys.Alt)) return;

            var grid = sender as GridDataViewBase;

            var activeEditor = grid?.ActiveEditor as ChoseAccountButtonEdit;

            if (activeEditor is { IsReadOnly: false, AllowDefaultButton: not false })
            {
                activeEditor.OpenAccountChooseWindow();
                e.Handled = true;
                return;
            }

            // Reached when no active chooser editor qualifies, so the event's original source is
            // tried instead.
            activeEditor = e.OriginalSource as ChoseAccountButtonEdit;

            if (activeEditor is not { IsReadOnly: false, AllowDefaultButton: not true })
                return;

            grid.ShowEditor();
            e.Handled = true;

            // The wait gives the shown editor time to activate before the chooser opens; e.Handled
            // is set before the await, while routing still reads it.
            await Task.Delay(300);
            
            activeEditor.OpenAccountChooseWindow();
        }
    }
}
