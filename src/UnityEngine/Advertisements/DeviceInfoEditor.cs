/*
 * Reports the platform name "editor" for the DeviceInfoPlatform base type.
 */
namespace UnityEngine.Advertisements
{
	internal class DeviceInfoEditor : DeviceInfoPlatform
	{
		public override string name(){
			return "editor";
		}
	}
}
