/*
 * Angle helpers: degrees to radians, and a vector's direction in degrees counted counterclockwise
 * from +y, so +y is 0, -x 90, -y 180, +x 270, with results from 0 up to below 360.
 */
using UnityEngine;

namespace CardGameUIEffect
{
    public class Utils
    {
        // Convert angle to arc
        public static float ConvertAngleToArc(float angle)
        {
            // Multiplies by pi/180, so 180 gives pi and 90 gives about 1.5708.
            return angle * Mathf.PI / 180.0f;
        }

        /// Get rotation angle(-360.0 to 360.0) from Vector(len_x,len_y)
        public static float GetAngleByVector(float len_x, float len_y)
        {
            // Zero components return fixed angles before any Atan2: (0,0) gives 0, (-x,0) gives
            // 90, (+x,0) gives 270, as the quadrants beside each axis do.
            if (len_y == 0)
            {
                if (len_x < 0)
                {
                    return 90.0f;
                }
                else if (len_x > 0)
                {
                    return 270.0f;
                }
                else
                {
                    return 0.0f;
                }
            }
            if (len_x == 0)
            {
                // len_y is nonzero here, so only its sign picks 0 or 180.
                if (len_y >= 0)
                {
                    return 0.0f;
                }
                else if (len_y < 0)
                {
                    return 180.0f;
                }
            }

            float result = 0.0f;
            // Atan2 of the absolute values gives the acute angle from the x axis, which each
            // quadrant offsets: (1,1) gives 270+45=315, (-1,1) gives 90-45=45, (1,-1) gives
            // 270-45=225, (-1,-1) gives 45+90=135. NaN components fail every test and return 0.
            if (len_y > 0 && len_x > 0)
            {
                result = 270.0f + (Mathf.Atan2(Mathf.Abs(len_y), Mathf.Abs(len_x)) * 180.0f / Mathf.PI);
            }
            else if (len_y > 0 && len_x < 0)
            {
                result = 90.0f - (Mathf.Atan2(Mathf.Abs(len_y), Mathf.Abs(len_x)) * 180.0f / Mathf.PI);
            }
            else if (len_y < 0 && len_x > 0)
            {
                result = 270.0f - (Mathf.Atan2(Mathf.Abs(len_y), Mathf.Abs(len_x)) * 180.0f / Mathf.PI);
            }
            else if (len_y < 0 && len_x < 0)
            {
                result = (Mathf.Atan2(Mathf.Abs(len_y), Mathf.Abs(len_x)) * 180.0f / Mathf.PI) + 90.0f;
            }

            return result;
        }
    }
}
