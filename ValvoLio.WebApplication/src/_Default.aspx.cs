/*
 * Runs the search page for messages and attachments in the stores available to the signed-in user.
 * Page_Load rebuilds the store list on every request and creates a Search over the session, and
 * the first GET also applies the language, selects the messages tab and fills in the default date
 * range. The search button and the grids' pager handlers store one page of results in msgList or
 * attList and then call Rebind, and the NeedDataSource handlers hand that list and the total count
 * to the grid. Because these lists are fields of a page object built for each request, they hold
 * data only within the postback that filled them. Changing language and clearing the search both
 * redirect to the same URL, so the page restarts from its first-load state.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using Vision.Common;
using System.Collections.Generic;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Attachments;
using Vision.Common.Identifiers;
using System.IO;
using System.Reflection;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Stores;
using Vision.Tiers.Presentation.Application;



namespace ValvoLio.WebApplication
{
    public partial class _Default : AuthenticatedPage
    {
        /// <summary>
        /// Recreated in every Page_Load from the Session; the search, paging and total-count calls
        /// all go through it.
        /// </summary>
        protected Search search;
        protected List<MyPTMessage> msgList;
        protected List<MyPTAttachment> attList;

        #region Initialization

        /// <summary>
        /// The messages tab shows the "search in" combo box (ddIn) and its label, and the
        /// attachments tab shows the extension text box (txtExt) and its label. Passing true forces
        /// the messages layout whatever tab is selected, which the first load relies on.
        /// </summary>
        protected void ToggleTabControls(Boolean OverrideSelectedTab)
        {

            Boolean messages;

            if (RadTabStrip2.SelectedIndex == pageSearchMessages.Index)  // messages
            {
                messages = true;

            } else
            {
                messages = false;
            }
            
            if (OverrideSelectedTab)
                messages = true;

            ddIn.Visible = messages;
            txtExt.Visible = !messages;

            lbIn.Visible = messages;
            lbExt.Visible = !messages;

        }

        /// <summary>
        /// Returns null when nothing is selected. Otherwise it indexes into the PTStore list bound
        /// in Page_Load, so the selected index must refer to that same list, internal stores first
        /// and then external associated stores.
        /// </summary>
        protected ItemPrimaryKey2 GetSelectedStoreID()
        {
            if (ddSearchIn.SelectedIndex < 0)
                return null;
            else
                return (ddSearchIn.DataSource as List<PTStore>)[ddSearchIn.SelectedIndex].StoreID;
        }
        #endregion

        #region Date Time Handling

        /// <summary>
        /// Sets the "sent before" picker to the last millisecond of today and the "sent after"
        /// picker to midnight of a day picked by ddPeriodFrom's index.
        /// </summary>
        private void SetDatePeriod()
        {
            DateTime dt, dtBefore;

            DateTime tmp = DateTime.Now;
            dt = new DateTime(tmp.Year, DateTime.Now.Month, DateTime.Now.Day);

            DateTime tmp2 = DateTime.Now;
            dtBefore = new DateTime(tmp2.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59, 999);


            dtSentBefore.SelectedDate = dtBefore;
            chkSentAfter_msg.Checked = true;
            chkSentBefore_msg.Checked = true;

            // Index 0 and any index outside 1 to 9 take the default branch, which turns off both
            // date filters. AddMonths clamps to the end of shorter months, so on the 31st, index 6
            // gives the last day of the month before.
            switch (ddPeriodFrom.SelectedIndex)
            {
                // no date
                default:
                    dtSentAfter.SelectedDate = dt;
                    chkSentAfter_msg.Checked = false;
                    chkSentBefore_msg.Checked = false;
                    break;

                // today
                case 1:
                    dtSentAfter.SelectedDate = dt;
                    break;

                // yesterday
                case 2:
                    dtSentAfter.SelectedDate = dt.AddDays(-1);
                    break;

                // 2 days
                case 3:
                    dtSentAfter.SelectedDate = dt.AddDays(-2);
                    break;

                // 3 days
                case 4:
                    dtSentAfter.SelectedDate = dt.AddDays(-3);
                    break;

                // last week
                case 5:
                    dtSentAfter.SelectedDate = dt.AddDays(-7);
                    break;

                // last month
                case 6:
                    dtSentAfter.SelectedDate = dt.AddMonths(-1);
                    break;

                // last quarter
                case 7:
                    dtSentAfter.SelectedDate = dt.AddMonths(-3);
                    break;

                // half year
                case 8:
                    dtSentAfter.SelectedDate = dt.AddMonths(-6);
                    break;

                // year
                case 9:
                    dtSentAfter.SelectedDate = dt.AddYears(-1);
                    break;
            }
        }

        #endregion

        private void ClearSearch()
        {
            // Redirecting to the same URL sends a fresh GET, so IsPostBack is false and every
            // control returns to its first-load state. The response ends here.
            this.Response.Redirect(this.Request.RawUrl);
        }

        protected string Language
        {
            // A new Lang helper is created on every read, and the value is whatever language it
            // reports as selected.
            get
            {
                Lang l = new Lang(this);
                return l.GetSelectedLanguage();
            }
        }

        private void LicenseCheck()
        {
            try
            {
                // A license problem comes back as a LicenseException. Its message is shown in the
                // modal popup rather than passed on, so the results that were already fetched
                // still bind.
                Tools.LicenseCheck(this.Session);
            }
            catch (ValvoLio.License.Client.LicenseException e)
            {
                lbLicenseExpired.Text = e.Message;
                ModalPopupExtender1.Show();
            }
        }

        private void ShowErrorMessage(string msg)
        {
            lbErrorMessage.Text = msg;
            lbErrorMessage.Visible = true;
        }

        protected override void Page_Load(object sender, EventArgs e)
        {
            base.Page_Load(sender, e);

            // First-load setup only. On postbacks the controls keep their state through view
            // state.
            if (!IsPostBack)
            {
                Lang l = new Lang(this);

                // This value is set by ddSelectLang_SelectedIndexChanged just before its redirect.
                // It is cleared here so the change is applied only once.
                if (Session["ChangeLanguage"] != null)
                {
                    l.SetLanguage(Session["ChangeLanguage"].ToString());
                    Session["ChangeLanguage"] = null;
                }

                l.LocalizePage();

                ddSelectLang.SelectedValue = l.GetSelectedLanguage();

                RadTabStrip2.SelectedIndex = pageSearchMessages.Index; // messages
                ToggleTabControls(true);

                // Both grids use the page size of Search, so one grid page matches one page
                // returned by the search.
                gridMsg.PageSize = (int)Search.PageSize;
                gridAtt.PageSize = (int)Search.PageSize;

                gridMsg.DataSource = new List<MyPTMessage>();
                gridAtt.DataSource = new List<MyPTAttachment>();

                // This is a static assignment, so the value is shared by every request that uses
                // MyPTAttachment.
                MyPTAttachment.Server = Server; // used to generate the url in the result grid for displaying attachments as HTML


                SetDatePeriod();
            }
            // DataSource is not kept across postbacks, so the store list is rebuilt and bound on
            // each request before the click handlers run. The selected index is saved first and
            // restored after DataBind, so the user's choice is not lost.
            int i = ddSearchIn.SelectedIndex;
            List<PTStore> s = new List<PTStore>();
            foreach ( PTStore store in UserSession.Stores)
            {
               s.Add(store);
            }
            foreach ( PTStore store in UserSession.ExternalAssociatedStores)
            {
                s.Add(store);
            }
            ddSearchIn.DataSource = s;
            ddSearchIn.DataBind();
            ddSearchIn.SelectedIndex = i;


            search = new Search(this.Session);
        }

        protected override void OnPreRender(EventArgs e)
        {
            string logoPath = "~/img/logo.jpg";

            // The logo is shown only when the image file exists on the server's disk.
            if (System.IO.File.Exists(this.Server.MapPath(logoPath)))
            {
                imgLogo.Visible = true;
                imgLogo.ImageUrl = logoPath;
            }
            base.OnPreRender(e);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
        }

        protected void btnSearch_msg_Click(object sender, EventArgs e)
        {
            try
            {
                // The tab chosen here decides which search runs. The criteria text boxes and date
                // pickers are shared by both searches.
                if (RadTabStrip2.SelectedTab.Index == pageSearchMessages.Index) // messages
                {
                    msgList = search.SearchMessages(GetSelectedStoreID(), UserSession,
                            txtSearchText_msg.Text, ddIn.SelectedIndex,
                            txtTo_msg.Text, txtFrom_msg.Text,
                            chkSentAfter_msg.Checked, dtSentAfter.SelectedDate,
                            chkSentBefore_msg.Checked, dtSentBefore.SelectedDate,
                            ddSort.SelectedIndex);

                    LicenseCheck();

                    gridMsg.Rebind();
                }
                else // attachments
                {
                    attList = search.SearchAttachments(GetSelectedStoreID(), UserSession,
                            txtSearchText_msg.Text, txtExt.Text,
                            txtTo_msg.Text, txtFrom_msg.Text,
                            chkSentAfter_msg.Checked, dtSentAfter.SelectedDate,
                            chkSentBefore_msg.Checked, dtSentBefore.SelectedDate,
                            ddSort.SelectedIndex);

                    LicenseCheck();

                    gridAtt.Rebind();
                }
            }
            catch (Exception ex)
            {
                // The whole exception text, stack trace included, is shown on the page, and it is
                // also logged with the current user name.
                ShowErrorMessage(ex.ToString());
                PTApplication.LogException(
                    Assembly.GetCallingAssembly(),
                    ex,
                    string.Format("User ID: {0}", User.Identity.Name));
            }


        }

        protected void RadTabStrip2_TabClick(object sender, RadTabStripEventArgs e)
        {
            ToggleTabControls(false);
        }

        protected void gridMsg_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // Detail tables get their data from gridAtt_DetailTableDataBind, so only the top-level
            // view is filled here.
            if (e.IsFromDetailTable)
                return;

            gridMsg.DataSource = msgList;
            // Setting the virtual item count gives custom paging: the grid holds only one page of
            // rows, but its pager uses the total number of results.
            gridMsg.VirtualItemCount = (int)search.TotalMessageSearchCount;
        }

        protected void gridAtt_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            if (e.IsFromDetailTable)
                return;

            gridAtt.DataSource = attList;
            gridAtt.VirtualItemCount = (int)search.TotalAttachmentSearchCount;
        }

        protected void gridAtt_DetailTableDataBind(object source, GridDetailTableDataBindEventArgs e)
        {
            // The parent row's ShortTermIdentifierAsString data key names the attachment whose
            // related messages are listed under it.
            GridDataItem item = e.DetailTableView.ParentItem;
            AttachmentShortTermIdentifier attShTerm = new AttachmentShortTermIdentifier(
                item.GetDataKeyValue("ShortTermIdentifierAsString").ToString()
                );

            PTAttachment att = PTAttachment.Initialize(attShTerm);
            // The message grid's columns are copied only the first time, when the detail view has
            // none, so rebinding does not add them again.
            if (e.DetailTableView.Columns.Count == 0)
            {
                foreach (GridColumn column in this.gridMsg.Columns)
                {
                    e.DetailTableView.Columns.Add(column.Clone());
                }
            }

            PTMessageEnumerator messages = PTAttachments.GetRelatedMessages(
                new PTRow[] { att },
                att.StoreIdentifier, att.StoreOrigin);
            List<MyPTMessage> detail = new List<MyPTMessage>();
            foreach (PTMessage msg in messages)
            {
                detail.Add(new MyPTMessage(msg));
            }
            e.DetailTableView.DataSource = detail;
        }

        protected void gridMsg_PageIndexChanged(object source, GridPageChangedEventArgs e)
        {
            // Only the "Prev" and "Next" pager commands fetch a page. Any other argument changes
            // nothing and the grid is not rebound.
            switch (e.CommandArgument as string)
            {
                case "Prev":
                    msgList = search.GetPreviousMessageSearchPage();

                    LicenseCheck();

                    gridMsg.Rebind();
                    break;

                case "Next":
                    msgList = search.GetNextMessageSearchPage();

                    LicenseCheck();

                    // Moving forward raises the virtual count by one page size, so the pager gains
                    // one more page.
                    gridMsg.VirtualItemCount += (int)Search.PageSize;
                    gridMsg.Rebind();
                    break;
            }
        }

        protected void gridAtt_PageIndexChanged(object source, GridPageChangedEventArgs e)
        {
            switch (e.CommandArgument as string)
            {
                case "Prev":
                    attList = search.GetPreviousAttachmentSearchPage();

                    LicenseCheck();

                    gridAtt.Rebind();
                    break;

                case "Next":
                    attList = search.GetNextAttachmentSearchPage();

                    LicenseCheck();

                    gridAtt.VirtualItemCount += (int)Search.PageSize;
                    gridAtt.Rebind();
                    break;
            }
        }

        protected override void RaisePostBackEvent(IPostBackEventHandler sourceControl, string eventArgument)
        {
            // The base call raises the control's own event first. Then any postback from gridAtt
            // passes its argument to Tools.DownloadAttachment.
            base.RaisePostBackEvent(sourceControl, eventArgument);
            if (sourceControl == this.gridAtt)
                Tools.DownloadAttachment(this, eventArgument);
        }

        protected void ddSelectLang_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            // The new language is kept in the session because the redirect below ends this
            // request. The next GET applies it in Page_Load.
            Session["ChangeLanguage"] = ddSelectLang.SelectedValue;

            this.Response.Redirect(this.Request.RawUrl);
        }

        protected void ddPeriodFrom_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            // The date pickers and checkboxes are reset to the chosen period right away, so
            // changes the user made to them by hand are overwritten.
            SetDatePeriod();
        }

        protected void btnClear_msg_Click(object sender, EventArgs e)
        {
            ClearSearch();
        }
    }
}
