/*
 * Drives two objects, chosen by GameObject name: a LadyLifter2 clone that walks to the car, and a
 * body object that checks for ground. While kinematic, the clone faces the car. When the car is
 * within 5 units and slower than 15 km/h, it stops game time, walks over and, once close, is
 * destroyed for 25 coins. A click on it, or the car's ColliderBottom entering its trigger, turns
 * it into a falling physics body; the trigger also costs 50 coins.
 */
using System;
using UnityEngine;

[Serializable]
public class LadylifterScript : MonoBehaviour
{
    /// <summary>
    /// Start looks up the scene object named datsun_no_bg; every method then reads its transform,
    /// rigidbody or CarControleScript.
    /// </summary>
    public GameObject targetObj;

    /// <summary>
    /// Real time at the end of the previous Update, used as the walk step while Time.timeScale is
    /// 0.
    /// </summary>
    public float prevTime;

    public virtual void Start()
    {
        targetObj = GameObject.Find("datsun_no_bg");
    }

    public virtual void Update()
    {
        if ((gameObject.transform.name) == "LadyLifter2(Clone)") {
            if (transform.rigidbody.isKinematic) {
                gameObject.transform.LookAt(targetObj.transform);
            }

            if (!(Vector3.Distance(transform.position, targetObj.transform.position) >= 5f)) {
                // Multiplying by 3.6 treats velocity as metres per second and gives km/h, so 4 m/s
                // becomes 14.4 and passes the under-15 check.
                if (!(((targetObj.rigidbody.velocity.magnitude) * 3.6f) >= 15f)) {
                    var animator1 = gameObject.GetComponent("Animator") as Animator;
                    // Walking is set to 1 only by the approach branch below, so the first close
                    // frame starts the walk; pickup then needs that flag, a still-kinematic body
                    // and a distance under 2.
                    if ((animator1.GetInteger("Walking") == 1) && gameObject.rigidbody.isKinematic && (!(Vector3.Distance(transform.position, targetObj.transform.position) >= 2f))) {
                        Destroy(gameObject);
                        // Restores normal time, which the approach branch set to 0.
                        Time.timeScale = 1f;
                        ScoreFlash.Instance.PushLocal("Hitchhiker ride +25");
                        targetObj.GetComponent<CarControleScript>().goldCoins += 25;
                        return;
                    } else {
                        // Kinematic means the figure has not been knocked over by a click or by
                        // the trigger.
                        if (gameObject.rigidbody.isKinematic) {
                            var boxCollider1 = gameObject.GetComponent("BoxCollider") as BoxCollider;
                            boxCollider1.enabled = false;
                            Time.timeScale = 0;
                            var animator2 = gameObject.GetComponent("Animator") as Animator;
                            animator2.SetInteger("Walking", 1);
                            // The step is the real seconds since the last frame, so the figure
                            // moves about one unit per real second; 0.02 s moves it 0.02 units.
                            transform.position = Vector3.MoveTowards(transform.position, targetObj.transform.position, Time.realtimeSinceStartup - prevTime);
                        }
                    }
                }
            }

            // Updated every frame, even out of range, so the first walk step stays small.
            prevTime = Time.realtimeSinceStartup;
            if (Input.GetMouseButtonDown(0)) {
                RaycastHit hit;
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit)) {
                    // Knocking the clone over hands it to physics and turns off its collider and
                    // animator; the approach and pickup branches then no longer run, because they
                    // need a kinematic body.
                    if ((hit.transform.name) == "LadyLifter2(Clone)") {
                        hit.rigidbody.isKinematic = false;
                        hit.rigidbody.useGravity = true;
                        var boxCollider2 = hit.transform.gameObject.GetComponent("BoxCollider") as BoxCollider;
                        boxCollider2.enabled = false;
                        var animator3 = hit.transform.gameObject.GetComponent("Animator") as Animator;
                        animator3.enabled = false;
                    }
                }
            }
        }

        // Second role of the script; the parent of this object carries the rigidbody.
        if ((gameObject.transform.name) == "Mia_B_Body_Mid_Geo") {
            var layerMask = 1024;
            layerMask = ~layerMask;
            // Casts 50 units down from 3 units above, skipping layers in the 1024 mask; with no
            // ground below, the whole parent is destroyed.
            if (!(Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 3, transform.position.z), Vector3.down, 50, layerMask))) {
                Destroy(transform.parent.gameObject);
            }

            // Vertical speed above 5 is zeroed, and the horizontal velocity is kept.
            if (!(Mathf.Abs(transform.parent.rigidbody.velocity.y) <= 5)) {
                var v = transform.parent.rigidbody.velocity; v.y = 0;
                transform.parent.rigidbody.velocity = v;
            }
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if ((gameObject.transform.name) == "LadyLifter2(Clone)" && (other.transform.name) == "ColliderBottom") {
            gameObject.rigidbody.isKinematic = false;
            gameObject.rigidbody.useGravity = true;
            var boxCollider1 = gameObject.transform.gameObject.GetComponent("BoxCollider") as BoxCollider;
            boxCollider1.enabled = false;
            var animator1 = gameObject.transform.gameObject.GetComponent("Animator") as Animator;
            animator1.enabled = false;
            // Coins are clamped at 0, so 30 coins become 0 rather than -20.
            targetObj.GetComponent<CarControleScript>().goldCoins -= 50;
            if (targetObj.GetComponent<CarControleScript>().goldCoins < 0) {
                targetObj.GetComponent<CarControleScript>().goldCoins = 0;
            }

            ScoreFlash.Instance.PushLocal("OUCH! -50!!!");
            // Restores time in case the approach branch had stopped it.
            Time.timeScale = 1f;
        }
    }
}
