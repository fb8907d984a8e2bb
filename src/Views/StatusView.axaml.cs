/*
 * Loads a status panel from its markup and keeps its progress bar, text fields and three buttons
 * in static fields, so code that holds no reference to the view can refill it. The constructor
 * must run first, because it loads the markup and then looks up each control by name.
 * UpdateComponents then copies the values of a StatusViewComponents object onto those controls. It
 * shows the progress bar only for a positive value, and each button only when it has content.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using BelviTor.ViewModels;

namespace BelviTor.Views
{
    public class StatusView : UserControl
    {
        /// <summary>
        /// These fields are shared through the class, and each constructor call replaces them with
        /// the controls of the newest instance.
        /// </summary>
        public static ProgressBar StatusViewProgressBarName;
        public static TextBlock StatusViewUpdate;
        public static TextBlock StatusViewMsgHeader;
        public static TextBlock StatusViewMsg;
        public static TextBlock Lic_TransferCodeHeader;
        public static TextBox Lic_TransferNo;
        public static TextBlock HotLineHeader;
        public static TextBox HotLineNo;
        public static TextBlock MailIdHeader;
        public static TextBox MailId;
        public static Button StatusViewLeftButtonName;
        public static Button StatusViewCenterButtonName;
        public static Button StatusViewRightButtonName;
        public StatusView()
        {
            // Loading must come before the lookups, since FindControl searches the tree that the
            // markup builds.
            this.InitializeComponent();
            StatusViewProgressBarName = this.FindControl<ProgressBar>("StatusViewProgressBarName");
            StatusViewUpdate = this.FindControl<TextBlock>("StatusViewUpdate");
            StatusViewMsgHeader = this.FindControl<TextBlock>("StatusViewMsgHeader");
            StatusViewMsg = this.FindControl<TextBlock>("StatusViewMsg");
            Lic_TransferCodeHeader = this.FindControl<TextBlock>("Lic_TransferCodeHeader");
            Lic_TransferNo = this.FindControl<TextBox>("Lic_TransferNo");
            HotLineHeader = this.FindControl<TextBlock>("HotLineHeader");
            HotLineNo = this.FindControl<TextBox>("HotLineNo");
            MailIdHeader = this.FindControl<TextBlock>("MailIdHeader");  
            MailId = this.FindControl<TextBox>("MailId");
            StatusViewLeftButtonName = this.FindControl<Button>("StatusViewLeftButtonName");
            StatusViewCenterButtonName = this.FindControl<Button>("StatusViewCenterButtonName");
            StatusViewRightButtonName = this.FindControl<Button>("StatusViewRightButtonName");
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
        /// <summary>
        /// Writes to the static fields directly, so calling it before any StatusView exists
        /// dereferences null fields.
        /// </summary>
        public static void UpdateComponents(StatusViewComponents SVComps)
        {
            StatusViewProgressBarName.Value = SVComps.ProgressBarValue;
            // Tests the value as the bar now holds it: 0 hides the bar and 40 shows it.
            if (StatusViewProgressBarName.Value > 0)
            {
                StatusViewProgressBarName.IsVisible = true;
            }
            else
            {
                StatusViewProgressBarName.IsVisible = false;
            }
            
            // Text values are assigned as given, so a null in the components object leaves that
            // field blank.
            StatusViewUpdate.Text = SVComps.statusUpdate;
            StatusViewMsgHeader.Text = SVComps.MsgHeader;
            StatusViewMsg.Text = SVComps.Msg;
            Lic_TransferCodeHeader.Text = SVComps.Lic_TransferCodeHeader;
            Lic_TransferNo.Text = SVComps.Lic_TransferNo;
            HotLineHeader.Text = SVComps.HotLineHeader;
            HotLineNo.Text = SVComps.HotLineNo;
            MailIdHeader.Text = SVComps.Mail_IdHeader;
            MailId.Text = SVComps.Mail_Id;
            StatusViewLeftButtonName.Content = SVComps.LeftButtonContent;
            // Only null hides a button, so an empty string still counts as content and leaves the
            // button visible.
            if (StatusViewLeftButtonName.Content != null) { StatusViewLeftButtonName.IsVisible = true; }
            else { StatusViewLeftButtonName.IsVisible = false; }
            StatusViewCenterButtonName.Content = SVComps.CentertButtonContent;
            if (StatusViewCenterButtonName.Content != null) { StatusViewCenterButtonName.IsVisible = true; }
            else { StatusViewCenterButtonName.IsVisible = false; }
            StatusViewRightButtonName.Content = SVComps.RightButtonContent;
            if (StatusViewRightButtonName.Content != null) { StatusViewRightButtonName.IsVisible = true; }
            else { StatusViewRightButtonName.IsVisible = false; }
            // Only the right button gets a command parameter here, and the other two keep whatever
            // they already had.
            StatusViewRightButtonName.CommandParameter = SVComps.RightButtonCommandParameter;
        }
    }
}
