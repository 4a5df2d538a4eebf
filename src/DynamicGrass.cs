/*
 * Bends a four-vertex grass mesh with a damped spring. Vertices 1 and 3 are moved by the current
 * offset while 0 and 2 stay put. Entering or leaving the trigger adds velocity: a random part plus
 * the hero's velocity. Update integrates the spring until timeToRelax seconds after the latest
 * push, then snaps the mesh back. Damage destroys the grass and spawns shard particles.
 */
using UnityEngine;

public class DynamicGrass : MonoBehaviour
{
    public GameObject grassShardParticles;

    public float pushAmount = 1;
    public float randomAmount = 10;
    public float stiffness = 0.01f;
    public float dampening = 0.95f;
    [SerializeField]
    float timeToRelax = 3;

    MeshFilter meshFilter;

    float lastPushTime;

    Vector2 currentDelta = Vector2.zero;
    Vector2 currentDeltaSpeed = Vector2.zero;

    Vector3[] startVertices;

    float elapsedTime => Time.time - lastPushTime;
    bool animating;

    void Start()
    {
        meshFilter = GetComponent<MeshFilter>();
        // Only indices 0 to 3 are copied, so the mesh needs at least four vertices.
        startVertices = new Vector3[meshFilter.mesh.vertices.Length];
        startVertices[0] = meshFilter.mesh.vertices[0];
        startVertices[1] = meshFilter.mesh.vertices[1];
        startVertices[2] = meshFilter.mesh.vertices[2];
        startVertices[3] = meshFilter.mesh.vertices[3];
    }

    void Update()
    {
        if (animating)
        {
            // Each push resets lastPushTime, so repeated pushes extend the motion.
            if(elapsedTime < timeToRelax)
            {
                IntegrateDelta();
                UpdateMesh();
            }
            else
            {
                animating = false;
                currentDelta = Vector2.zero;
                currentDeltaSpeed = Vector2.zero;
                UpdateMesh();
            }

        }
    }

    private void IntegrateDelta()
    {
        // Spring pull scaled by deltaTime / 0.03. Example: offset (1,0), stiffness 0.01 and a 0.03
        // s frame take 0.01 off the speed, which is then multiplied by 0.95.
        currentDeltaSpeed -= currentDelta * stiffness * Time.deltaTime / 0.03f;
        currentDeltaSpeed *= dampening;
        currentDelta += Time.deltaTime * currentDeltaSpeed;

    }
    void UpdateMesh()
    {
        Vector3[] verticesAux = new Vector3[meshFilter.mesh.vertices.Length];
        verticesAux[0] = startVertices[0];
        verticesAux[1] = startVertices[1] + (Vector3)currentDelta;
        verticesAux[2] = startVertices[2];
        verticesAux[3] = startVertices[3] + (Vector3)currentDelta;
        meshFilter.mesh.vertices = verticesAux;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        PushBush();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        PushBush();
    }

    private void PushBush()
    {
        animating = true;
        lastPushTime = Time.time;
        // The vertical velocity is quartered, so falling or jumping bends the grass less than
        // running.
        var heroVelocity = new Vector2(Hero.instance.character.Velocity.x, Hero.instance.character.Velocity.y * 0.25f);
        currentDeltaSpeed += Random.insideUnitCircle * randomAmount + heroVelocity * pushAmount;
    }

    private void OnDamage(Damage sender)
    {
        Destroy(gameObject);
        // This still runs after Destroy, because Unity destroys the object only at the end of the
        // frame.
        Instantiate(grassShardParticles, transform.position, Quaternion.identity);
    }
}
