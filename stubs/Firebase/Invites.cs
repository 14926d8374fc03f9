// Stand-in for Firebase Invites (Firebase.Invites): a sent invite completes at once with one invitation id and
// becomes the link that opens the app on the friend's device (the deep link, its referral parameters as the query),
// written to stderr; InviteReceived is raised by Receive (the host calls it for the link the app was opened from).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Invites
{
    public class Invite
    {
        public string TitleText { get; set; }
        public string MessageText { get; set; }
        public string CallToActionText { get; set; }
        public string DescriptionText { get; set; }
        public Uri DeepLinkUrl { get; set; }
        public Uri CustomImageUrl { get; set; }
        public IDictionary<string, string> ReferralParameters { get; set; }
    }

    public class SendInviteResult
    {
        public IEnumerable<string> InvitationIds { get; internal set; }
    }

    public class InviteReceivedEventArgs : EventArgs
    {
        public string InvitationId { get; internal set; }
        public Uri DeepLink { get; internal set; }
    }

    public class InviteErrorReceivedEventArgs : EventArgs
    {
        public string ErrorMessage { get; internal set; }
    }

    public static class FirebaseInvites
    {
        public static event EventHandler<InviteReceivedEventArgs> InviteReceived;

        public static Task<SendInviteResult> SendInviteAsync(Invite invite)
        {
            string query = invite.ReferralParameters == null ? "" : "?" + string.Join("&",
                invite.ReferralParameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            Console.Error.WriteLine("FirebaseInvites invite link: " + invite.DeepLinkUrl.AbsoluteUri + query);
            return Task.FromResult(new SendInviteResult { InvitationIds = new[] { Guid.NewGuid().ToString() } });
        }

        // Delivers an invite that opened the app, as the platform would.
        public static void Receive(string invitationId, Uri deepLink)
        {
            InviteReceived?.Invoke(null, new InviteReceivedEventArgs { InvitationId = invitationId, DeepLink = deepLink });
        }
    }
}
