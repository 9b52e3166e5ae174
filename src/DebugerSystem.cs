/*
 * On Awake, stores itself as the static Instance and copies the EnableSystem inspector flag into
 * Debuger.EnableLog.
 */
using UnityEngine;

public class DebugerSystem : MonoBehaviour {

    public bool EnableSystem = false;

    private static DebugerSystem instance;
    public static DebugerSystem Instance {
        get {
            return instance;
        }
    }

    void Awake() {
        instance = this;
        Debuger.EnableLog = EnableSystem;
    }
}
