/*
 * Singleton holding the current level scene name and a default match particle prefab, which is
 * kept in step with its name.
 */
using UnityEngine;

public class Toolbox : Singleton<Toolbox> {
    private string defaultMatchParticleName;
    [SerializeField] private GameObject defaultMatchParticlePrefab;

    public string CurrentLevelSceneName { get; set; }

    public string DefaultMatchParticleName {
        get {
            return defaultMatchParticleName;
        }
        set {
            // Only a changed name triggers a load from Resources under Prefabs/Effects. Setting
            // the prefab property directly leaves the name unchanged.
            if (defaultMatchParticleName != value) {
                defaultMatchParticleName = value;
                DefaultMatchParticlePrefab = (GameObject)Resources.Load("Prefabs/Effects/" + DefaultMatchParticleName);
            }
        }
    }

    public GameObject DefaultMatchParticlePrefab {
        get {
            return defaultMatchParticlePrefab;
        }
        set {
            defaultMatchParticlePrefab = value;
        }
    }

    protected override void Awake() {
        base.Awake();

        // A prefab assigned in the inspector supplies the name. Otherwise an empty name becomes
        // "Match Particle" and is loaded through the setter.
        if (defaultMatchParticlePrefab == null) {
            this.DefaultMatchParticleName = string.IsNullOrEmpty(this.DefaultMatchParticleName) ? "Match Particle" : this.DefaultMatchParticleName;
        } else {
            this.defaultMatchParticleName = defaultMatchParticlePrefab.name;
        }
    }

    public static T RegisterComponent<T>() where T : Component {
        return Singleton<Toolbox>.Instance.GetOrAddComponent<T>();
    }
}
