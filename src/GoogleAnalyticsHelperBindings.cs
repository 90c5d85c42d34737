/// <summary>
/// Callback types for a success flag and generic value get and set, plus StoreKit transaction and
/// download states.
/// </summary>
public delegate void SuccessedDelegate(bool successed);
public delegate T ValueGetter<T>();
public delegate void ValueSettter<T>(T value);

public enum StoreKitTransactionState
{
	Purchasing,
	Purchased,
	Failed,
	Restored,
	Deferred,
}

public enum StoreKitDownloadState
{
	Waiting,
	Active,
	Paused,
	Finished,
	Failed,
	Cancelled,
}
