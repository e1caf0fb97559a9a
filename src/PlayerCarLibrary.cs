/*
 * Holds the playable car prefabs, builds a display copy of each at Awake, and creates real
 * instances by name. Each copy loses its driving, collision and physics components, moves to the
 * SecondCamera layer, is parented under the library and starts hidden. isInstantiatingPlayerCars
 * is true only while those copies are made. Name lookups compare against PlayerCar.name, which
 * drops "(Clone)", and return the first match, or null or empty if none matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCarLibrary : SingletonMonoBehaviour<PlayerCarLibrary>
{
    [SerializeField]
    List<PlayerCar> _playerCarsPrefabsList = new List<PlayerCar>();

    List<GameObject> _playerCarsList = new List<GameObject>();
    public List<GameObject> Cars{ get { return _playerCarsList; } }
    public List<PlayerCar> CarsPrefabs{ get { return _playerCarsPrefabsList; } }

    public static bool isInstantiatingPlayerCars
    {
        get; private set;
    }

    void Awake ()
    {
        isInstantiatingPlayerCars = true;
        // Editor-only prefabs are removed before copying, so copies, CreateCar and GetTitle never
        // see them.
        _playerCarsPrefabsList.RemoveAll(a => a.isEditorOnly);
        foreach (var playerCar in _playerCarsPrefabsList)
        {
            GameObject carCopy = Instantiate(playerCar.gameObject);
            // Restores the prefab name, which Instantiate would otherwise suffix with "(Clone)".
            carCopy.name = playerCar.gameObject.name;
            Deactivate(carCopy);
            _playerCarsList.Add(carCopy);
        }

        SetVisibleCarList(false);
        isInstantiatingPlayerCars = false;
    }

    public void SetVisibleCarList(bool isVisible)
    {
        foreach (var car in _playerCarsList)
        {
            SetVisibleCar(car, isVisible);
        }
    }

    /// <summary>
    /// Toggles direct children only. Hiding turns all of them off. Showing with withoutFX on
    /// enables only children named carrenderer or caroutlinerenderer, compared case-insensitively.
    /// </summary>
    public void SetVisibleCar(GameObject car, bool isVisible, bool withoutFX= true)
    {
        var whiteList = new List<string>() { "carrenderer", "caroutlinerenderer"};
        foreach (Transform tr in car.transform)
        {
            bool state = isVisible;
            if (isVisible && withoutFX)
            {
                state = whiteList.Contains(tr.name.ToLower());
            }
            tr.gameObject.SetActive(state);
        }
    }

    public PlayerCar CreateCar(string name)
    {
        foreach (PlayerCar carPrefab in _playerCarsPrefabsList)
        {
            if(carPrefab.name == name)
            {
                PlayerCar instance = Instantiate(carPrefab);

                // Places the car at the center lane's x, at y and z zero, facing a 180° yaw.
                instance.transform.position = new Vector3(Road.instance.GetLaneOffset(Road.LaneInCenter), 0f, 0f);
                instance.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

                return instance;
            }
		}
		return null;
	}
    public string GetTitle(string name)
    {

        foreach (PlayerCar carPrefab in _playerCarsPrefabsList)
        {
            if (carPrefab.name == name)
            {
                return carPrefab.Title;
            }
        }
        return string.Empty;
    }

    void Deactivate(GameObject go)
    {
        // DestroyImmediate removes these components at once, so the copy never runs PlayerCar or
        // physics.
        DestroyImmediate(go.GetComponent<PlayerCar>());
        DestroyImmediate(go.GetComponent<CarController>());
        DestroyImmediate(go.GetComponent<BoxCollider>());
        DestroyImmediate(go.GetComponent<Rigidbody>());
        SetLayerRecursively(go, LayerMask.NameToLayer("SecondCamera"));
        go.transform.parent = transform;
    }

    /// <summary>
    /// Applies the layer to the object and every descendant, depth-first.
    /// </summary>
    void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform tr in go.transform)
        {
            SetLayerRecursively(tr.gameObject, layer);
        }
    }
}
