/*
 * A Label that removes itself after a delay: SetTimeClose sleeps on a background thread, then
 * through the dispatcher takes the label out of its parent if that parent is a Panel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace 录音转文字.Models
{
    public class Toast:Label
    {
        public Toast()
        {

        }

        public void SetTimeClose(TimeSpan time)
        {
            new System.Threading.Thread(() =>
            {
                System.Threading.Thread.Sleep(time);
                // Parent is read on the UI thread, which owns the label.
                this.Dispatcher.BeginInvoke((Action)(() => { if (this.Parent is Panel panel) panel.Children.Remove(this); }));
            })
            { IsBackground = true }.Start();
        }
    }
}
