/*
 * Flips a sprite to face its direction of movement. Each managed update it reads the
 * VelocityTracker and sets flipX and flipY from the signs of the x and y velocity.
 */
using MS.Manager;
using UnityEngine;
using Sirenix.Serialization;

namespace MS.Utility
{
    [HelpURL("")]
    public class SpriteFlip : ManagedUpdateBehaviour
    {
        [SerializeField]
        private VelocityTracker velocityTracker;
        public bool flipX;
        public bool movingRightX;
        public bool flipY;
        public bool movingUpY;

        SpriteRenderer _spriteRenderer;
        SpriteRenderer SpriteRenderer
        {
            get
            {
                if(_spriteRenderer == null)
                {
                    _spriteRenderer = GetComponent<SpriteRenderer>();
                }
                return _spriteRenderer;
            }
            set
            {
                _spriteRenderer = value;
            }
        }

        private void Awake()
        {
            // Assigning the property to itself forces the SpriteRenderer lookup during Awake
            // instead of on the first update.
            SpriteRenderer = SpriteRenderer;
        }

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();


            if (flipX)
            {
                // movingRightX is the flip used while moving right. With it false, the sprite is
                // unflipped moving right and flipped moving left, and zero velocity keeps the last
                // flip.
                if (velocityTracker.Velocity.x > 0)
                {
                    SpriteRenderer.flipX = movingRightX;
                }
                else if (velocityTracker.Velocity.x < 0)
                {
                    SpriteRenderer.flipX = !movingRightX;
                }
            }

            if (flipY)
            {
                if (velocityTracker.Velocity.y > 0)
                {
                    SpriteRenderer.flipY = movingUpY;
                }
                else if (velocityTracker.Velocity.y < 0)
                {
                    SpriteRenderer.flipY = !movingUpY;
                }
            }
        }

    }
}
