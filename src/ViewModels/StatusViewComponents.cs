/*
 * Holds everything the status view shows: progress, the running status log, a message block with
 * licence, hotline and mail lines, and three button labels. StatusViewModel fills one shared
 * instance step by step and passes it whole to the view on each update.
 */
using System;

namespace BelviTor.ViewModels
{
    public class StatusViewComponents
    {
        internal int ProgressBarValue;//Progress bar value
        internal string statusUpdate;// Scroll area
        internal string MsgHeader;
        internal string Msg;
        internal string Lic_TransferCodeHeader;
        internal string Lic_TransferNo;
        internal string HotLineHeader;
        internal string HotLineNo;
        internal string Mail_IdHeader;
        internal string Mail_Id;
        internal string LeftButtonContent;
        internal string CentertButtonContent;
        internal string RightButtonContent;
        internal string RightButtonCommandParameter;
        internal StatusViewComponents()
        {
            clear();

        }
        /// <summary>
        /// Resets every field to zero or null except the right button's command parameter. That
        /// parameter goes back to "StatusViewEditKey", so the right button leads back to key entry
        /// unless a step sets another value.
        /// </summary>
        internal void clear()
        {
            this.ProgressBarValue = 0;
            this.statusUpdate = null;
            this.MsgHeader = null;
            this.Msg = null;
            this.Lic_TransferCodeHeader = null;
            this.Lic_TransferNo = null;
            this.HotLineHeader = null;
            this.HotLineNo = null;
            this.Mail_IdHeader = null;
            this.Mail_Id = null;
            this.LeftButtonContent = null;
            this.CentertButtonContent = null;
            this.RightButtonContent = null;
            this.RightButtonCommandParameter = "StatusViewEditKey";

        }
    }
}
