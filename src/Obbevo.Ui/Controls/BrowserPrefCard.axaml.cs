/*
 * Code-behind that loads the card markup for editing browser entries.
 */
using Avalonia.Controls;

namespace Obbevo.Ui.Controls
{
    public partial class BrowserPrefCard : UserControl
    {
        public BrowserPrefCard()
        {
            InitializeComponent();
        }
    }
}
