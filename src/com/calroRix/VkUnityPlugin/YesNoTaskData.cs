/*
 * Holds a message, yes and no button callbacks, and arbitrary extra data for a two-button choice.
 */
using System;
using UnityEngine;

namespace com.calroRix.VkUnityPlugin
{
		public class YesNoTaskData{
				public YesNoTaskData(){}
				public Action OnYesButton { get; set; }
				public Action OnNoButton { get; set; }
				public string Message { get; set; }
				public object [] CustomData { get; set; }
		}
}
