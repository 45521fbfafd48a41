/// <summary>
/// Accept or reject, either for one entry or for all of them.
/// </summary>
public enum FriendConfirmationStatus
{
	Accept,
	AcceptAll,
	Reject,
	RejectAll
}
