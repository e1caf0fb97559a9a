/*
 * Holds one user's id, level, score and names as read from a VK JSON object. Deserialize fills
 * each field from its key when present, turning missing numbers into -1 and missing names into
 * null. Deserialize does not set Points.
 */
using System;
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;
using UnityEngine;

public class VkUserWithLevel
{
	public VkUserWithLevel()
	{
		
	}

    public long Id { get; set; }
    public int Level { get; set; }
    public int Points { get; set; }
    public int Score { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }

	public static VkUserWithLevel Deserialize(Dictionary<string, object> dataJSON)
	{
        var userWithLevel = new VkUserWithLevel
        {
            Id = dataJSON.ContainsKey("id") ? Convert.ToInt64(dataJSON["id"]) : -1,
            Level = dataJSON.ContainsKey("level") ? Convert.ToInt32(dataJSON["level"]) : -1,
            Score = dataJSON.ContainsKey("score") ? Convert.ToInt32(dataJSON["score"]) : -1,
            FirstName = dataJSON.ContainsKey("first_name") ? (string)dataJSON["first_name"] : null,
            LastName = dataJSON.ContainsKey("last_name") ? (string)dataJSON["last_name"] : null,
        };

        // Falls back to user_id when id is absent or negative: {"user_id":5,"level":3} yields Id
        // 5, Level 3, Score -1 and null names.
        if(userWithLevel.Id < 0 && dataJSON.ContainsKey("user_id"))
        {
            userWithLevel.Id = Convert.ToInt64(dataJSON["user_id"]);
        }

        return userWithLevel;
	}
}
