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

    // A task already completed; its continuation runs at once on the calling (main) thread.
    public class SendInviteTask : Task<SendInviteResult>
    {
        internal SendInviteTask(Func<SendInviteResult> f) : base(f) { RunSynchronously(); }

        public new Task ContinueWith(Action<Task<SendInviteResult>> continuation)
        {
            continuation(this);
            return CompletedTask;
        }
    }

    public static class FirebaseInvites
    {
        public static event EventHandler<InviteReceivedEventArgs> InviteReceived;

        public static SendInviteTask SendInviteAsync(Invite invite)
        {
            string query = invite.ReferralParameters == null ? "" : "?" + string.Join("&",
                invite.ReferralParameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            Console.Error.WriteLine("FirebaseInvites invite link: " + invite.DeepLinkUrl.AbsoluteUri + query);
            return new SendInviteTask(() => new SendInviteResult { InvitationIds = new[] { Guid.NewGuid().ToString() } });
        }

        // Delivers an invite that opened the app, as the platform would.
        public static void Receive(string invitationId, Uri deepLink)
        {
            InviteReceived?.Invoke(null, new InviteReceivedEventArgs { InvitationId = invitationId, DeepLink = deepLink });
        }
    }
}
