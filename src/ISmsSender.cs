/// <summary>
/// SMS sender contract with initialization, an availability check, and sending text contents.
/// </summary>
public interface ISmsSender
{
	void Initialize();

	void SendSMS(string contents);

	bool CanSendSMS();
}
