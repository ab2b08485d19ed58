// Stands in for Xam.Plugins.Messaging (Plugin.Messaging): call, SMS and e-mail hand an Intent to the device stand-in,
// whose host prints it as "intent: ...".
using Android.Content;

namespace Plugin.Messaging
{
    public interface IPhoneCallTask { bool CanMakePhoneCall { get; } void MakePhoneCall(string number, string name = null); }
    public interface ISmsTask { bool CanSendSms { get; } void SendSms(string recipient = null, string message = null); }
    public interface IEmailTask { bool CanSendEmail { get; } void SendEmail(string to, string subject = null, string message = null); }

    public static class MessagingPlugin
    {
        public static IPhoneCallTask PhoneDialer { get; } = new Tasks();
        public static ISmsTask SmsMessenger { get; } = new Tasks();
        public static IEmailTask EmailMessenger { get; } = new Tasks();

        sealed class Tasks : IPhoneCallTask, ISmsTask, IEmailTask
        {
            static void Start(Intent i) => Android.App.Application.Context.StartActivity(i.AddFlags(ActivityFlags.NewTask));
            /// <summary>
            /// All three checks are fixed at true in this stub, whereas the plugin asks the device
            /// whether it can handle the call, SMS or e-mail.
            /// </summary>
            public bool CanMakePhoneCall => true;
            public bool CanSendSms => true;
            public bool CanSendEmail => true;
            public void MakePhoneCall(string number, string name = null) => Start(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + number)));
            public void SendSms(string recipient = null, string message = null) => Start(new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("smsto:" + recipient)).PutExtra("sms_body", message ?? ""));
            public void SendEmail(string to, string subject = null, string message = null) =>
                Start(new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:" + to)).PutExtra(Intent.ExtraSubject, subject ?? "").PutExtra(Intent.ExtraText, message ?? ""));
        }
    }
}
