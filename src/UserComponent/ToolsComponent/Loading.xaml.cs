/*
 * Code-behind for a loading control; its constructor only builds the XAML-defined UI.
 */
using System.Windows;
using System.Windows.Controls;

namespace 录音转文字.UserComponent.ToolsComponent
{
    /// <summary>
    /// Loading.xaml 的交互逻辑
    /// </summary>
    public partial class Loading : UserControl
    {
        public Loading()
        {
            InitializeComponent();
        }
    }
}
