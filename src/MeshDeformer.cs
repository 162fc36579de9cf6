/*
 * Dents the mesh of the child named "Cube3_Cube3_auv" where the object is hit or where Deform is
 * aimed, and can let it spring back. Every vertex within deformRadius of the impact is pushed
 * along the impact direction, more strongly the closer it is. Its total offset from the rest shape
 * in permaVerts is then capped at maxDeform. Main must run first, because it fills mesh,
 * permaVerts and playerTransform. Collision dents also raise the player car's damage, and both
 * dent paths wake Update so it can ease the vertices back toward permaVerts.
 */
using System;
using UnityEngine;


[Serializable()]
public class MeshDeformer : MonoBehaviour
{
    /// <summary>
    /// These tuning values are static, so every instance shares them, and NonSerialized, so they
    /// cannot be set per object.
    /// </summary>
    [NonSerializedAttribute()]
    private static float minForce = 1f;
    [NonSerializedAttribute()]
    private static float multiplier = 0.1f;
    [NonSerializedAttribute()]
    private static float deformRadius = 0.3f;
    [NonSerializedAttribute()]
    private static float maxDeform = 0.3f;
    /// <summary>
    /// With this left at 0, Update skips the restore pass, so dents stay permanently.
    /// </summary>
    [NonSerializedAttribute()]
    private static float bounceBackSpeed = 0;
    /// <summary>
    /// A vertex closer than this to its rest position counts as restored.
    /// </summary>
    [NonSerializedAttribute()]
    private static float bounceBackSleepCap = 0.001f;
    public bool onCollision = true;
    public bool onCall = true;
    public bool updateCollider;
    public bool updateColliderOnBounce;
    public Mesh mesh;
    /// <summary>
    /// Rest positions, indexed like mesh.vertices, so it must hold at least as many entries as the
    /// mesh has vertices.
    /// </summary>
    public Vector3[] permaVerts;
    /// <summary>
    /// While true, Update does nothing; a dent clears it, and Update sets it again once every
    /// vertex is back within bounceBackSleepCap.
    /// </summary>
    private bool sleep = true;
    public Transform playerTransform;
    public Collider prevHitCollider;
    /// <summary>
    /// Counts clamp events from the same collider in a row; damage is added only while this is
    /// below 75.
    /// </summary>
    public int hitamountprevHitCollider = 0;
    public virtual void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.name == "RoadHolder") return;
        if(collision.collider.name == "front") return;
        // Some named colliders are ignored outright, and others are ignored below their own speed
        // threshold, e.g. terrain hits slower than 75.
        if(collision.collider.name == "Procedural Terrain" && collision.relativeVelocity.magnitude < 75) return;
        if(collision.collider.name == "Tree(Clone)" && collision.relativeVelocity.magnitude < 8) return;
        if(collision.collider.transform.parent && collision.collider.transform.parent.name == "Human_prefab(Clone)" && collision.relativeVelocity.magnitude < 2220) return;
        if(collision.collider.transform.root && collision.collider.transform.root.name == "LadyLifter2(Clone)" && collision.relativeVelocity.magnitude < 2220) return;
        if(collision.collider.name == "LadyLifter2(Clone)" && collision.relativeVelocity.magnitude < 2220) return;
        Debug.Log("collider:" + collision.collider.name + ":JEEJ");
        if(this.onCollision)
        {
            if(!(collision.relativeVelocity.magnitude < minForce))
            {
                this.sleep = false;
                Vector3[] verts = this.mesh.vertices;
                // Contact points and velocity are converted into the mesh's local space so they
                // can be compared with the vertex positions.
                Matrix4x4 inverseMat = this.transform.worldToLocalMatrix;
                for (int i = 0; i < verts.Length; i++)
                {
                    ContactPoint collisionContact;
                    Vector3 cp;
                    Vector3 direction;
                    ContactPoint[] contacts = collision.contacts;
                    for (int j = 0; j < contacts.Length; j++)
                    {
                        collisionContact = contacts[j];
                        cp = inverseMat.MultiplyPoint(collisionContact.point);
                        // The push is relative velocity times UsedMass, e.g. speed 10 with mass
                        // 1000 gives 10000 before falloff, so the maxDeform clamp usually decides
                        // the final offset.
                        direction = inverseMat.MultiplyVector(collision.relativeVelocity * this.UsedMass(collision));
                        if (!((cp - verts[i]).magnitude >= deformRadius))
                        {
                            // Linear falloff: with deformRadius 0.3, a vertex 0.15 from the
                            // contact gets weight 0.5, then multiplier 0.1, so it moves by 0.05 of
                            // direction.
                            verts[i] += direction * ((deformRadius - (cp - verts[i]).magnitude) / deformRadius) * multiplier;
                            if (!(maxDeform <= 0))
                            {
                                // Any offset longer than maxDeform is shortened to that length in
                                // the same direction; a maxDeform of 0 or less disables the clamp.
                                if (!((verts[i] - permaVerts[i]).magnitude <= maxDeform))
                                {
                                    Vector3 clampedOffset = (verts[i] - permaVerts[i]).normalized * maxDeform;
                                    verts[i] = permaVerts[i] + clampedOffset;
                                    {
                                        // Each clamped vertex adds 5 times its offset length, and
                                        // the sum is truncated to int, so a 0.3 cap adds 1.5
                                        // before truncation.
                                        if (this.hitamountprevHitCollider < 75)
                                            playerTransform.GetComponent<CarControleScript>().carDamage = (int)(playerTransform.GetComponent<CarControleScript>().carDamage + clampedOffset.magnitude * 5);
                                        // A different collider resets the counter to 0; each
                                        // further clamped vertex/contact pair from the same
                                        // collider increments it.
                                        if (prevHitCollider != collision.collider)
                                        {
                                            this.prevHitCollider = collision.collider;
                                            this.hitamountprevHitCollider = 0;
                                        }
                                        else
                                            this.hitamountprevHitCollider++;
                                    }
                                }
                            }
                        }
                    }
                }
                // mesh.vertices returns a copy, so edits take effect only once the array is
                // assigned back.
                this.mesh.vertices = verts;
                this.mesh.RecalculateNormals();
                this.mesh.RecalculateBounds();
                // Main clears updateCollider when the object has no MeshCollider, so this cast is
                // reached only when one exists.
                if (updateCollider) ((MeshCollider)this.GetComponent(typeof(MeshCollider))).sharedMesh = this.mesh;
            }
        }
    }

    /// <summary>
    /// Same dent as the collision path, but the caller gives a world point and push vector. The
    /// vector's own length is tested against minForce, with no mass scaling and no damage. A vertex
    /// exactly at deformRadius passes here with weight 0.
    /// </summary>
    public virtual void Deform(Vector3 point, Vector3 direction)
    {
        if(this.onCall)
        {
            if(!(direction.magnitude < minForce))
            {
                this.sleep = false;
                Vector3[] verts = this.mesh.vertices;
                Matrix4x4 inverseMat = this.transform.worldToLocalMatrix;
                point = inverseMat.MultiplyPoint(point);
                direction = inverseMat.MultiplyVector(direction);
                for(int i = 0; i < verts.Length; i++)
                {
                    if(!((point - verts[i]).magnitude > deformRadius))
                    {
                        verts[i] += (direction) * ((deformRadius - (point - verts[i]).magnitude) / deformRadius) * multiplier;
                        if(!(maxDeform <= 0))
                        {
                            if(!((verts[i] - permaVerts[i]).magnitude <= maxDeform))
                            {
                                verts[i] = permaVerts[i] + (verts[i] - permaVerts[i]).normalized * maxDeform;
                            }
                        }
                    }
                }
                this.mesh.vertices = verts;
                this.mesh.RecalculateNormals();
                this.mesh.RecalculateBounds();
                if(updateCollider) ((MeshCollider)this.GetComponent(typeof(MeshCollider))).sharedMesh = this.mesh;
            }
        }
    }

    /// <summary>
    /// Each frame a vertex closes the fraction deltaTime*bounceBackSpeed of its gap to rest, e.g.
    /// speed 2 at 60 fps closes 1/30 per frame.
    /// </summary>
    public virtual void Update()
    {
        if(!this.sleep)
        {
            if(!(bounceBackSpeed <= 0))
            {
                // Sleep is assumed, and it is cleared again if any vertex is still at or beyond
                // bounceBackSleepCap from rest.
                this.sleep = true;
                Vector3[] verts = this.mesh.vertices;
                for(int i = 0; i < verts.Length; i++)
                {
                    verts[i] += (permaVerts[i] - verts[i]) * (Time.deltaTime * bounceBackSpeed);
                    if(!((permaVerts[i] - verts[i]).magnitude < bounceBackSleepCap)) this.sleep = false;
                }
                this.mesh.vertices = verts;
                this.mesh.RecalculateNormals();
                this.mesh.RecalculateBounds();
                if(updateColliderOnBounce) ((MeshCollider)this.GetComponent(typeof(MeshCollider))).sharedMesh = this.mesh;
            }
        }
    }

    /// <summary>
    /// Returns the heavier of the two rigidbodies' masses, the mass of whichever one exists if only
    /// one does, or 1 if neither exists.
    /// </summary>
    public virtual float UsedMass(Collision collision)
    {
        return !collision.rigidbody ? !this.GetComponent<Rigidbody>() ? 1 : this.GetComponent<Rigidbody>().mass : !this.GetComponent<Rigidbody>() ? collision.rigidbody.mass : collision.rigidbody.mass <= this.GetComponent<Rigidbody>().mass ? this.GetComponent<Rigidbody>().mass : collision.rigidbody.mass;
    }

    public virtual void Main()
    {
        this.mesh = ((MeshFilter)this.transform.Find("Cube3_Cube3_auv").GetComponent(typeof(MeshFilter))).mesh;
        if(!this.GetComponent(typeof(MeshCollider))) this.updateCollider = false;
        // The vertex array read here is a separate copy, so later dents leave permaVerts as the
        // undamaged rest shape.
        this.permaVerts = ((MeshFilter)this.transform.Find("Cube3_Cube3_auv").GetComponent(typeof(MeshFilter))).mesh.vertices;
        // The player is found by object name, and it must carry a CarControleScript for collision
        // damage to work.
        this.playerTransform = GameObject.Find("datsun_no_bg").transform;
    }
}
