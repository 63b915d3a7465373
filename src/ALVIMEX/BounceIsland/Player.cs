/*
 * Moves a side-scrolling character that runs steadily along x and can jump, or dash vertically
 * between two bounds taken from the screen edges. An outside caller passes frame time to Step.
 * Step applies the jump arc, then any dash, then forward motion. It then spins the body, places
 * the shadow and signals when x passes the level threshold. Jump and SetDashing are refused unless
 * the player is moving and neither action is running, so the two vertical motions never overlap.
 * The dash direction flips the body, shadow, spin and dust force so the character can run along
 * either the top or the bottom edge.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace ALVIMEX.BounceIsland
{
    public class Player : MonoBehaviour
    {
        [Inject]
        public GameCamera gameCamera { get; set; }
        [Inject]
        public PlayerReachedEndOfBlocksSignal endOfBlocksSignal { get; set; }
        [Inject]
        public PlayerDiedSignal playerDiedSignal { get; set; }
        [Inject]
        public LevelService levelService { get; set; }
        [Inject]
        public PlayerCollectedStarSignal collectedStarSignal { get; set; }
        [Inject]
        public LevelTriggerSignal levelSignal { get; set; }
        [Inject]
        public InputService inputService { get; set; }
        [Inject]
        public AudioService audio { get; set; }

        public AnimationCurve jumpCurve;
        public Animator anim;

        public float Speed = 5f;
        public float DashSpeed = 8f;
        public float jumpOffset = 2.0f;
        public float jumpTime = 0.4f;
        public float rotationSpeed = 10.0f;
        public bool IsInvincible = false;

        [NonSerialized]
        public Vector3 StartPosition = Vector3.zero;
        /// <summary>
        /// Returns the x recorded by SetToStart. Assigning a value has no effect.
        /// </summary>
        public float StartX
        {
            get { return m_startX; }
            set { }
        }

        private bool m_isMoving;
        private bool m_isDashing;
        private bool m_isJumping;
        private float topBound, bottomBound;
        public float boundsOffset;
        private float m_jumpElapsedTime;
        private float m_jumpStartY;
        /// <summary>
        /// The y the shadow stays at. It changes only in SetPosition or when a dash lands on a
        /// bound, so during a jump the shadow stays on the ground while the body arcs.
        /// </summary>
        private float m_shadowYPosition;
        private float m_startX;

        private DashDirection m_dashDirection = DashDirection.BOTTOM;
        private Vector3 m_rotationVector = Vector3.zero;

        [SerializeField]
        private GameObject skin;
        [SerializeField]
        private ParticleSystem dustParticles;
        [SerializeField]
        private Transform shadowPivot;
        [SerializeField]
        private Transform shadowTransform;
        [SerializeField]
        private Transform bodyPivot;

        private ParticleSystem.MinMaxCurve dustForce = new ParticleSystem.MinMaxCurve();


        public DashDirection Direction
        {
            get { return m_dashDirection; }
        }

        public bool IsDashing
        {
            get { return m_isDashing; }
        }

        public bool IsJumping
        {
            get { return m_isJumping; }
        }

        /// <summary>
        /// Teleports the player without animation. It clears both pivot rotations and pins the
        /// shadow to the new y, so nothing from the previous run stays.
        /// </summary>
        public void SetPosition(Vector3 pos)
        {
            transform.position = pos;
            bodyPivot.eulerAngles = Vector3.zero;
            shadowPivot.eulerAngles = Vector3.zero;
            m_shadowYPosition = transform.position.y;
            UpdateShadow();
        }

        /// <summary>
        /// Reset clears the action flags first, then the direction goes back to BOTTOM. The start x
        /// is read only after the move, so TraveledDistance begins at zero.
        /// </summary>
        public void SetToStart()
        {
            Reset();
            SetDashDirection(DashDirection.BOTTOM);
            SetPosition(StartPosition);
            m_startX = transform.position.x;
        }

        /// <summary>
        /// Does nothing until SetMoving(true). Vertical motion runs before forward motion and
        /// shadow placement, so the shadow uses this frame's jump time.
        /// </summary>
        public void Step(float delta)
        {
            if (!m_isMoving)
            {
                return;
            }

            var pos = transform.position;
            MoveVertical(ref pos, delta);
            MoveHorizontal(ref pos, delta);

            // The body spins ten times faster while it is jumping or dashing.
            float rotationMultiplier = (m_isJumping || m_isDashing) ? 10f : 1f;
            bodyPivot.Rotate(m_rotationVector * delta * rotationMultiplier);

            transform.position = pos;
            UpdateShadow();

            // A threshold of zero or less turns the end check off. Once x is past the threshold,
            // the signal is sent again on every step.
            if (levelService.LevelThreshold > 0)
            {
                if (transform.position.x > levelService.LevelThreshold)
                {
                    endOfBlocksSignal.Dispatch();
                }
            }
        }

        public float TraveledDistance()
        {
            return transform.position.x - m_startX;
        }

        private void UpdateShadow()
        {
            Vector3 shadowPivotPos = shadowPivot.transform.position;
            shadowPivotPos.y = m_shadowYPosition;
            shadowPivot.transform.position = shadowPivotPos;

            // The shadow shrinks toward the top of the jump and grows back. For example, with
            // jumpTime 0.4 and 0.2 elapsed, v = 0.5*2-1 = 0 and the shadow disappears. At 0 or 0.4
            // elapsed the scale is 1.
            float scale = 1f;
            if (m_isJumping)
            {
                float v = m_jumpElapsedTime / jumpTime;
                v *= 2f;
                v -= 1f;
                scale = Math.Abs(v);
            }
            shadowTransform.localScale = new Vector3(scale, scale, scale);
            shadowPivot.localScale = new Vector3(1f, (m_dashDirection == DashDirection.TOP ? -1f : 1f), 1f);
        }

        private void MoveHorizontal(ref Vector3 position, float delta)
        {
            position.x += Speed * delta;
        }

        /// <summary>
        /// Dashes toward the current direction at DashSpeed. Taking the absolute value means a
        /// negative DashSpeed cannot reverse the direction. BOTTOM lowers y and TOP raises it.
        /// </summary>
        private void Dash(ref Vector3 position, float delta)
        {
            if (!m_isDashing)
            {
                return;
            }
            float speed = DashSpeed * delta;
            speed = Mathf.Abs(speed) * (m_dashDirection == DashDirection.BOTTOM ? -1f : 1f);
            position.y += speed;

            // On reaching a bound, the dash is clamped there, ends and shows the shadow again. The
            // shadow's y becomes that bound, so later jumps cast their shadow on this surface.
            if (position.y >= topBound)
            {
                shadowPivot.gameObject.SetActive(true);
                dustParticles.Play();
                m_isDashing = false;
                position.y = m_shadowYPosition = topBound;
            }
            else if (position.y <= bottomBound)
            {
                shadowPivot.gameObject.SetActive(true);
                dustParticles.Play();
                m_isDashing = false;
                position.y = m_shadowYPosition = bottomBound;
            }
        }

        /// <summary>
        /// Follows jumpCurve over jumpTime seconds, measured from the y where the jump started.
        /// Time advances only after sampling, so with jumpTime 0.4 and delta 0.1 the curve is read
        /// at about 0, 0.25, 0.5 and 0.75.
        /// </summary>
        private void Jumping(ref Vector3 position, float delta)
        {
            if (!m_isJumping)
            {
                return;
            }

            float alpha = jumpCurve.Evaluate(m_jumpElapsedTime / jumpTime);
            
            float jumpSpeed = alpha * jumpOffset;
            // The jump always rises away from the surface: up when on the bottom, down when
            // running upside down on the top.
            jumpSpeed = Mathf.Abs(jumpSpeed) * (m_dashDirection == DashDirection.BOTTOM ? 1f : -1f);
            position.y = m_jumpStartY + jumpSpeed;

            m_jumpElapsedTime += delta;
            // When the time runs out, y snaps back to the starting height whatever the curve's
            // last value was.
            if (m_jumpElapsedTime >= jumpTime)
            {
                dustParticles.Play();
                m_isJumping = false;
                position.y = m_jumpStartY;
            }
        }

        private void MoveVertical(ref Vector3 position, float delta)
        {
            Jumping(ref position, delta);
            Dash(ref position, delta);
        }

        public void CalculateBounds()
        {
            // Each bound is pulled inward from the screen edge by boundsOffset. This must be
            // called before dashing. Until then both bounds stay at zero.
            Vector3 topSide = gameCamera.cam.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));
            topBound = topSide.y - boundsOffset;

            Vector3 bottomSide = gameCamera.cam.ScreenToWorldPoint(new Vector3(0, 0, 0));
            bottomBound = bottomSide.y + boundsOffset;
        }

        public void Jump()
        {
            if (!m_isMoving || m_isJumping || m_isDashing)
            {
                return;
            }
            m_isJumping = true;
            m_jumpElapsedTime = 0;
            // The jump's base height is taken here. It is used until the jump ends.
            m_jumpStartY = transform.position.y;
        }

        public void SetDashDirection(DashDirection newDirection)
        {
            m_dashDirection = newDirection;
            UpdateBodyScale();
            UpdateRotationDirection();
            UpdateDustDirection();
        }

        /// <summary>
        /// The shadow is hidden for the dash. Dash shows it again when a bound is reached.
        /// </summary>
        public void SetDashing(bool isDashing, DashDirection direction)
        {
            if (!m_isMoving || m_isDashing || m_isJumping)
            {
                return;
            }
            m_isDashing = isDashing;
            shadowPivot.gameObject.SetActive(false);
            SetDashDirection(direction);
        }

        private void UpdateBodyScale()
        {
            // A scale of -1 on y mirrors the body vertically while it runs on the top edge.
            bodyPivot.localScale = new Vector3(1f, (m_dashDirection == DashDirection.TOP ? -1f : 1f), 1f);
        }

        private void UpdateRotationDirection()
        {
            // The spin's sign follows the direction, so the body rolls the right way on either
            // surface.
            m_rotationVector.z = Mathf.Abs(rotationSpeed) * (m_dashDirection == DashDirection.TOP ? 1f : -1f);
        }

        private void UpdateDustDirection()
        {
            ParticleSystem.ForceOverLifetimeModule forceOverLifetime = dustParticles.forceOverLifetime;
            dustForce.mode = ParticleSystemCurveMode.TwoConstants;
            // Setting min and max to the same value gives the dust a constant vertical force. It
            // is +2 on the bottom and -2 on the top, pushing away from the surface.
            dustForce.constantMin = (m_dashDirection == DashDirection.TOP ? -2f : 2f);
            dustForce.constantMax = dustForce.constantMin;
            forceOverLifetime.y = dustForce;
        }

        /// <summary>
        /// Stopping also straightens the body. The two animator flags are always set as opposites.
        /// </summary>
        public void SetMoving(bool isMoving)
        {
            m_isMoving = isMoving;
            if (!m_isMoving)
            {
                bodyPivot.transform.rotation = Quaternion.identity;
            }

            anim.SetBool("IsIdle", !isMoving);
            anim.SetBool("IsMoving", isMoving);
        }

        public void SetVisible(bool isVisible)
        {
            gameObject.SetActive(isVisible);
        }

        /// <summary>
        /// Clears the body's scale and the jump and dash state, but not m_isMoving or the dash
        /// direction.
        /// </summary>
        public void Reset()
        {
            bodyPivot.localScale = new Vector3(1f, 1f, 1f);
            shadowPivot.gameObject.SetActive(true);
            m_jumpElapsedTime = 0;
            m_isJumping = false;
            m_isDashing = false;
        }

        /// <summary>
        /// Each tag is checked on its own. Stars, level triggers and records are handled even when
        /// invincible. Invincibility only blocks death from obstacles.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Star"))
            {
                collectedStarSignal.Dispatch(other.gameObject);
            }

            if (other.CompareTag("Level"))
            {
                LevelSignalTrigger signal = other.GetComponent<LevelSignalTrigger>();
                levelSignal.Dispatch(signal.signalType);
            }

            if (other.CompareTag("Record"))
            {
                RecordView record = other.GetComponent<RecordView>();
                record.Break();
                audio.PlayFX("Break");
            }

            if (IsInvincible)
            {
                return;
            }

            if (other.CompareTag("Obstacle"))
            {
                playerDiedSignal.Dispatch();
            }
        }

        /// <summary>
        /// The new object becomes bodyPivot, so later scale and rotation changes apply to it.
        /// Destroy only takes effect at the end of the frame, and the animator is rebound 0.1
        /// seconds later, once the old skin is gone.
        /// </summary>
        public void SetNewSkin(GameObject newSkin)
        {
            Destroy(skin);
            newSkin.transform.parent = transform;
            newSkin.transform.localPosition = Vector3.zero;
            newSkin.transform.rotation = Quaternion.identity;
            newSkin.name = "Pivot";
            skin = newSkin;
            bodyPivot = newSkin.transform;
            Invoke("RebindAnimator", 0.1f);
        }

        private void RebindAnimator()
        {
            anim.Rebind();
        }
    }
}
