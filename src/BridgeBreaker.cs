/*
 * Breaks a bridge once. It samples a grid of world points around this object, clears each
 * solid-ground tile found there and spawns a debris prefab at that point. It plays an optional
 * sound, and the editor gizmo marks the same sample grid.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class BridgeBreaker : MonoBehaviour{

	public GameObject bridgeDebrisPrefab;
	public Vector2 size = new Vector2(3, 3);
	bool broken = false;

	AudioSource brokeSound;
	private void Awake()
	{
		brokeSound = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Entry point by name, matching the default message SwitchArea sends with SendMessage.
	/// </summary>
	public void Activate_()
	{
		DestroyBridge();
	}

	void DestroyBridge(){
		if (!broken) {
			// Set first, so any later activation does nothing.
			broken = true;
			if (brokeSound != null)
				brokeSound.Play();

			Tilemap tilemap = TilemapManager.instance.solidGroundTilemap;
			// Steps by whole units from -size/2 to +size/2 inclusive; for size 3 that gives -1.5,
			// -0.5, 0.5 and 1.5, so 16 points in all.
			for (float x = -size.x / 2; x <= size.x / 2; x++) {
				for (float y = -size.y / 2; y <= size.y / 2; y++) {
					Vector3 relativeOrigin = new Vector3 (x, y);

					Vector3 trueOrigin = transform.position + relativeOrigin;
					Vector3Int intOrigin = tilemap.WorldToCell (trueOrigin);

					// Several samples can fall in one cell; only the first finds a tile, so only
					// one debris is spawned per cell.
					if (tilemap.GetTile (intOrigin) != null) {
						tilemap.SetTile (intOrigin, null);
						Instantiate (bridgeDebrisPrefab, trueOrigin, Quaternion.identity);
					}
				}
			}
		}
	}

	private void OnDrawGizmosSelected()
	{
		for (float x = -size.x/2; x <= size.x/2; x++) {
			for (float y = -size.y/2; y <= size.y/2; y++) {
				Vector3 relativeOrigin = new Vector3 (x, y);
				Vector3 trueOrigin = transform.position + relativeOrigin;

				Debug.DrawLine (trueOrigin + Vector3.one * 0.1f, trueOrigin - Vector3.one * 0.1f); 
				Debug.DrawLine (trueOrigin + Vector3.right * 0.1f, trueOrigin - Vector3.right * 0.1f); 
			}
		}
	}
}
