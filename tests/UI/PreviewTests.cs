/*
 * Shows an HTML mail in the preview tab with one highlight token and checks that the rich text has
 * the header and the decoded body, with only the hit in bold. The tab gets its marked-up body from
 * the OnGetHighlightedHtmlBody handler, which here passes the body through
 * BusinessLogic.HighlightTokensForRegEx.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelriVel.Tools.SearchUI;
using SelriVel.UI.MailPreview;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace SelriVel.SearchUI.Tests
{
    public class PreviewTests
    {
        [Fact]
        public void MailPreview_ShowsTheMail_WithTheHighlightedHitMarked()
        {
            var token = new HighlightTokens("money", Color.Yellow, RegularExpressionTemplate.None, SearchMode.Dynamic);
            var bl = new BusinessLogic();
            var preview = new SysMailPreviewTabControl("", "");
            preview.OnGetHighlightedHtmlBody += body => bl.HighlightTokensForRegEx(body, new[] { token });

            preview.SetObjectToView(new Mail { SenderName = "John", Subject = "Payment", HTMLBody = "<html><head><title>t</title></head><body><p>Dear John,</p><p>send money &amp; more</p></body></html>" });

            RichTextBox view = preview.Controls.OfType<RichTextBox>().Single();
            Assert.Contains("Subject: Payment", view.Text);
            // The &amp; entity has to come out as a plain ampersand.
            Assert.Contains("send money & more", view.Text);
            view.Select(view.Text.IndexOf("money"), 5);
            Assert.True(view.SelectionFont.Bold, "the hit is not marked");
            view.Select(view.Text.IndexOf("send"), 4);
            // Bold on "money" but not on "send" shows the marking stays on the hit.
            Assert.False(view.SelectionFont.Bold, "text outside the hit is marked");
        }
    }
}
