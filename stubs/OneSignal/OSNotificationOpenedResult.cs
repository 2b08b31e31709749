// Stand-in for the OneSignal push-notification plug-in: OSNotificationOpenedResult, what a handler gets when a notification is opened (type only).
public class OSNotificationOpenedResult {
}
