/*
 * A screen with no behaviour beyond its IScreen inspector settings.
 */
using UnityEngine;

public class GameplayScreen : IScreen {
}
