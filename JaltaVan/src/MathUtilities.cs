using UnityEngine;

public class MathUtilities {

    /// <summary>
    /// Performs a full-360 radial dial from one point to point-target.
    /// </summary>
    public static float FullRangeRotationFromOriginToTarget(Vector3 origin, Vector3 target, out Vector3 normalizedAngle) {
        // Vector3.Angle only spans 0 to 180, so targets below the origin are mirrored into 180 to
        // 360. A target straight below gives 270.
        normalizedAngle = (target - origin).normalized;

        // (use x-axis to determine margin)
        float rotation = Vector3.Angle(new Vector3(1, 0, 0), normalizedAngle);

        // Make turnable into a circle over the ranges of 0 - 360
        if(target.y < origin.y) {
            rotation = 360.0f - rotation;
        }

        return rotation;
    }
}
