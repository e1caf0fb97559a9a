namespace com.calroRix.VkUnityPlugin.VkApi { }
