/// <summary>
/// Mail sender contract with initialization, an availability check, and sending to one recipient.
/// </summary>
public interface IEmailSender
{
	void Initialize();

	void SendMail(string recipient, string subject, string contents);

	bool CanSendMail();
}
