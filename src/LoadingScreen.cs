/*
 * A persistent singleton that shows a full-screen loading texture through a GUITexture; show
 * enables it and raises the main camera's depth, and hide disables it. A later duplicate destroys
 * itself.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {
    public Texture2D loadingTexture;
    public static LoadingScreen Instance;

    void Awake() {
        if (Instance != null) {
            Destroy(this.gameObject);
			// hide acts on the existing instance, so a duplicate arriving with a new scene also
			// turns the loading texture off.
			hide ();
            return;
        } else {
            Instance = this;
        }
        gameObject.AddComponent<GUITexture>().enabled = false;
        GetComponent<GUITexture>().texture = loadingTexture;
        // GUITexture positions are in viewport units, so (0.5, 0.5) centres the texture.
        transform.position = new Vector3(0.5f, 0.5f, 1.0f);
        DontDestroyOnLoad(this);
    }

    public void show() {
        if (!InstanceExists())
            return;
        if (Camera.main != null) {
            Camera.main.depth = 100; //or some other value greater than the camera's current max depth
        }
        Instance.GetComponent<GUITexture>().enabled = true;
    }

    public static void hide() {
        if (!InstanceExists())
            return;
        Instance.GetComponent<GUITexture>().enabled = false;
    }

    static bool InstanceExists() {
        return Instance != null;
    }
}
