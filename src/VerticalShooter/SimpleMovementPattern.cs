/*
 * Moves an object on each managed update, either back and forth between two points or once to a
 * single point. The points come from the inspector or, when findMovePointsByTag is set, are picked
 * at random among tagged objects in Awake. Claiming deactivates the chosen points, and since tag
 * searches return only active objects, other movers do not pick them; OnDisable reactivates them.
 * Unclaimed points found by tag that become inactive are replaced with a random active one during
 * the update.
 */
using MS;
using UnityEngine;

namespace VerticalShooter
{
    [HelpURL(RSE.ExternalLinks.unityDocumentation + "SimpleMovementPattern")]
    public class SimpleMovementPattern : MS.Manager.ManagedUpdateBehaviour
    {
        /// <summary>
        /// PingPong alternates between pointA and pointB. ToPoint uses only pointA.
        /// </summary>
        public enum MovementType
        {
            PingPong,
            ToPoint
        }


        [SerializeField]
        private MovementType movementType;

        /// <summary>
        /// Measured in units per second, since it is multiplied by Time.deltaTime. At 3 and 60 fps,
        /// that is 0.05 units per frame.
        /// </summary>
        public float moveSpeed = 3;
        [SerializeField]
        private bool findMovePointsByTag;
        [SerializeField]
        private bool randomizePointEachMove;
        [SerializeField]
        private TagPicker tagPointA;
        [SerializeField]
        private TagPicker tagPointB;
        [Tooltip("Point to move")]
        public Transform pointA;
        public Transform pointB;
        [SerializeField, Tooltip("The move point will be claimed so other spawned enemies won't be able to move to")]
        private bool claimMovePoints = true;
        [SerializeField]
        private bool disableOnPointReach;


        private GameObject[] pointsA;
        private GameObject[] pointsB;
        /// <summary>
        /// Starts false, so ping-pong movement heads to pointB first.
        /// </summary>
        private bool moveToA;


        private bool IsPingPongMovement => this.movementType == MovementType.PingPong;
        private bool IsToPointMovement => this.movementType == MovementType.ToPoint;

        private void Awake()
        {
            if (this.findMovePointsByTag)
            {
                this.pointsA = GameObject.FindGameObjectsWithTag(this.tagPointA.tag);
                this.pointsB = GameObject.FindGameObjectsWithTag(this.tagPointB.tag);
                // Random.Range with ints excludes the maximum, so with 3 points the index runs
                // from 0 to 2. At least one tagged object must exist for each tag.
                this.pointA = this.pointsA[Random.Range(0, this.pointsA.Length)].transform;
                this.pointB = this.pointsB[Random.Range(0, this.pointsB.Length)].transform;
                
                // Both claimed points are deactivated at once. Because Awake picks them before
                // deactivating, two movers waking in the same scene each remove their picks from
                // later searches.
                if(this.claimMovePoints)
                {
                    this.pointA.gameObject.SetActive(false);
                    this.pointB.gameObject.SetActive(false);
                }
            }
        }


        /// <summary>
        /// Both points are reactivated whether or not they were claimed, including points assigned
        /// in the inspector.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            
            if(this.pointA != null)
            {
                this.pointA.gameObject.SetActive(true);
            }
            
            if(this.pointB != null)
            {
                this.pointB.gameObject.SetActive(true);
            }
        }


        public override void ManagedUpdate()
        {
            base.ManagedUpdate();
            
            // Claimed points are inactive by design, so only unclaimed ones are searched again.
            if (this.findMovePointsByTag && !this.claimMovePoints)
            {
                /* Check if pointA is still active */
                if (!this.pointA.gameObject.activeInHierarchy)
                {
                    this.pointsA = GameObject.FindGameObjectsWithTag(this.tagPointA.tag);
                    // The Length check runs before the index is used, so an empty search result is
                    // never indexed.
                    int newRandomIndex = Random.Range(0, this.pointsA.Length);
                    // If none is found or the random pick is also inactive, the old inactive point is
                    // kept and the search repeats next frame.
                    this.pointA = this.pointsA.Length > 0 && this.pointsA[newRandomIndex].gameObject.activeInHierarchy == true ? this.pointsA[newRandomIndex].transform : this.pointA;
                }

                /* Check if point point B is still active */
                if (!this.pointB.gameObject.activeInHierarchy)
                {
                    this.pointsB = GameObject.FindGameObjectsWithTag(this.tagPointB.tag);
                    int newRandomIndex = Random.Range(0, this.pointsB.Length);
                    // Same replacement rule as pointA: an inactive pick leaves the old point in
                    // place until a later frame.
                    this.pointB = this.pointsB.Length > 0 && this.pointsB[newRandomIndex].gameObject.activeInHierarchy == true ? this.pointsB[newRandomIndex].transform : this.pointB;
                }
            }
            
            if (this.IsPingPongMovement)
            {
                this.PingPongMovement();
            }
            else if (this.IsToPointMovement)
            {
                this.MoveToPoint();
            }
        }


        /// <summary>
        /// The object moves toward the current target until it is within 0.1 units. The frame that
        /// detects arrival only flips the direction and does not move. The next frame then starts
        /// toward the other point.
        /// </summary>
        private void PingPongMovement()
        {
            if (this.moveToA)
            {
                // The 0.1 tolerance keeps the check from waiting on exact float equality, so
                // arrival is declared up to 0.1 units short of the point.
                if (Vector3.Distance(transform.position, this.pointA.position) > 0.1f)
                {
                    transform.position = Vector3.MoveTowards(transform.position, this.pointA.position, this.moveSpeed * Time.deltaTime);
                    return;
                }
                
                this.moveToA = false;
                
                // Re-picking reads pointsA and pointsB, which are only filled when
                // findMovePointsByTag is set, so without found points the points stay; it does not
                // claim the new points.
                if (this.randomizePointEachMove && this.pointsA?.Length > 0 && this.pointsB?.Length > 0)
                {
                    this.pointA = this.pointsA[Random.Range(0, this.pointsA.Length)].transform;
                    this.pointB = this.pointsB[Random.Range(0, this.pointsB.Length)].transform;
                }
                
                return;
            }
            
            // Heading to pointB is the default branch, which covers the first leg since moveToA
            // starts false.
            if (Vector3.Distance(transform.position, this.pointB.position) > 0.1f)
            {
                transform.position = Vector3.MoveTowards(transform.position, this.pointB.position, this.moveSpeed * Time.deltaTime);
                return;
            }
            
            this.moveToA = true;
            
            // Same re-pick as on reaching pointA, applied when pointB is reached.
            if (this.randomizePointEachMove && this.pointsA?.Length > 0 && this.pointsB?.Length > 0)
            {
                this.pointA = this.pointsA[Random.Range(0, this.pointsA.Length)].transform;
                this.pointB = this.pointsB[Random.Range(0, this.pointsB.Length)].transform;
            }
        }


        /// <summary>
        /// Moves only toward pointA. On arrival, the object takes that point's rotation instead of
        /// snapping its position, so it can stay up to 0.1 units away.
        /// </summary>
        private void MoveToPoint()
        {
            if (Vector3.Distance(transform.position, this.pointA.position) > 0.1f)
            {
                transform.position = Vector3.MoveTowards(transform.position, this.pointA.position, this.moveSpeed * Time.deltaTime);
                return;
            }
            
            // While the component stays enabled, this copies the rotation again on every frame
            // after arrival.
            transform.rotation = this.pointA.rotation;
            
            if(this.disableOnPointReach)
            {
                // Disabling runs OnDisable, which reactivates the points and frees them for other
                // movers.
                this.enabled = false;
            }
        }
    }
}
