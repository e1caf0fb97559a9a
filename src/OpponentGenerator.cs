/*
 * Keeps at most one Opponent alive, paced by GamePlay.progress during PlayingGame. Each time
 * progress passes the next threshold, any existing opponent is destroyed and a new one is placed
 * _spawnDistance ahead of the player with a 180° yaw. Reset clears the opponent and sets the first
 * threshold; until it runs, _progressNextSpawn is 0.
 */
using UnityEngine;


public class OpponentGenerator : SingletonMonoBehaviour<OpponentGenerator>
{
    [SerializeField] private float       _progressFirstSpawn   = 50f;
    [SerializeField] private float       _progressBeforeNextSpawn   = 100f;
    [SerializeField] private Opponent    _opponentPrefab;
    [SerializeField] private float       _spawnDistance;

    private Opponent _opponent;
    private float    _progressNextSpawn;

    public void Reset()
    {
        if (_opponent)
        {
            DestroyImmediate(_opponent.gameObject);
        }
        _progressNextSpawn = _progressFirstSpawn;
    }

    void Update()
    {
        if (GamePlay.state != GamePlay.State.PlayingGame)
        {
            return;
        }

        if (GamePlay.progress > _progressNextSpawn)
        {
            if (_opponent != null)
            {
                // DestroyImmediate runs the old opponent's OnDisable, and so its disappear
                // notification, before the new one enables.
                DestroyImmediate(_opponent.gameObject);
            }
            //Spawn
            _opponent = Instantiate(_opponentPrefab);
            _opponent.transform.position = GamePlay.playerCar.transform.position + Vector3.forward * _spawnDistance;
            _opponent.transform.rotation = Quaternion.Euler(0, 180f, 0);

            // Steps from the previous threshold, not the current progress, so spawns land at 50,
            // 150, 250 and so on. A large jump produces one spawn per frame until the threshold
            // catches up.
            _progressNextSpawn += _progressBeforeNextSpawn;
        }
    }
}
