using UnityEngine;

/// <summary>The kind of iOS device the game runs on, from the model name that the device gives ("iPad3,4"...).</summary>
public static class IOSPlatformTools
{
	public enum DeviceType
	{
		Unknown,
		IPAD3
	}

	/// <summary>IPAD3 for the third iPad generation (models "iPad3,x"), Unknown for any other device.</summary>
	public static DeviceType GetDeviceType()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return DeviceType.Unknown;
		}
		string model = SystemInfo.deviceModel;
		return model.StartsWith("iPad3,") ? DeviceType.IPAD3 : DeviceType.Unknown;
	}
}
