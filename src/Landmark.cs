/*
 * Sets up a landmark's physics at Start according to its TYPE. _Velocity, _Wind, _DIE and
 * _SizeChange become trigger volumes without a Rigidbody, with a BoxCollider added if no collider
 * exists; the other types get a kinematic Rigidbody if none is present.
 */
using UnityEngine;

public class Landmark : MonoBehaviour
{
    public enum TYPE
    {
        _NONE, _Velocity,
        _ONEWAY, _BOUNCE, _STICK,
        _DIE,_SizeChange,_Wind,
    }
    public enum WAY
    {
        _RIGHT, _LEFT, _UP, _DOWN,
    }

    public TYPE mTYPE;
    public WAY mWAY;

    public float addVelocity = 0.2f;
    public float changeSize = 0.2f;
    public Vector3 windVelocity = new Vector3(1, 0, 0);
    // Start is called before the first frame update
    void Start()
    {
        Rigidbody t_rigidbody = GetComponent<Rigidbody>();
        if(mTYPE == TYPE._Velocity || mTYPE == TYPE._Wind || mTYPE == TYPE._DIE || mTYPE == TYPE._SizeChange)
        {
            if (t_rigidbody != null)
                Destroy(t_rigidbody);

            Collider t_collider = GetComponent<Collider>();
            if (t_collider == null)
                t_collider = gameObject.AddComponent<BoxCollider>();
            t_collider.isTrigger = true;

            // Layer 5 is Unity's built-in UI layer.
            gameObject.layer = 5;
        }
        else
        {
            if(t_rigidbody == null)
            {
                t_rigidbody = gameObject.AddComponent<Rigidbody>();
                t_rigidbody.isKinematic = true;
            }
            // Continuous dynamic collision detection is applied to an existing Rigidbody as well
            // as to one just added.
            t_rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }    
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
