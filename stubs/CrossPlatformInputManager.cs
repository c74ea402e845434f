// Replacement for Standard Assets' CrossPlatformInputManager: with no on-screen controls set up,
// it hands on to Input, as Standard Assets does.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static float GetAxis(string name) => Input.GetAxis(name);

		public static float GetAxisRaw(string name) => Input.GetAxisRaw(name);

		public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
	}
}
