/*
 * Runs an orbit camera around a point on a ground plane. Touch handlers and scripted calls mostly
 * write "ideal" yaw, pitch, distance and pan offset. Update is called once per frame: it eases the
 * current values toward the ideal ones, or snaps them, then places cameraObject at target plus pan
 * offset, pulled back by distance along its forward. Init must set cameraObject before Update,
 * SetPosDir or OnDragMove run. Move mode, drag move mode and stare mode are ended by Update when
 * the pan offset arrives, which fires OnMoveOver or OnDragMoveOver, and all four touch handlers do
 * nothing while move or stare mode is on.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class S5CameraController
{
    /// <summary>
    /// The current yaw, pitch and distance trail the ideal ones in Update. idealDistance starts at
    /// 0, so with smoothing on and nothing set yet, distance shrinks from 10 toward 0.
    /// </summary>
    float yaw, pitch, idealDistance, idealYaw, idealPitch;
    float distance = 10f;
    Vector3 idealPanOffset = Vector3.zero, panOffset = Vector3.zero;
    /// <summary>
    /// Queued move destinations, with x mapped to world x and y to world z. AddMoveDest fills it
    /// only while a move is already running, and Update takes it first in, first out.
    /// </summary>
    private List<Vector2> moveDestList = new List<Vector2>();
    public GameObject cameraObject;
    public bool bMoveMode;
    public bool bDragMoveMode;
    public Action OnMoveOver;
    public Action OnDragMoveOver;
    public bool bStareMode;
    private bool bStareMoving;

    /// <summary>
    /// These hold the ideal view from before the first StareAt, and CancelStare restores them.
    /// </summary>
    private Vector3 savePosBeforeStare;
    private float saveYawBeforeStare;
    private float savePitchBeforeStare;
    private float saveDistanceBeforeStare;

    #region Inspector properties

    public Vector3 target = new Vector3();

    /// <summary>
    /// SetPosDir uses this as the world y of the plane that the view ray is intersected with to
    /// find target.
    /// </summary>
    public float floor;//相机的高度
    /// <summary>
    /// CheckPanRegion tests target plus the ideal pan offset against this rect, with rect x on
    /// world x and rect y on world z.
    /// </summary>
    public Rect panRegion;//视野范围

    public float minDistance = 1f;

    public float maxDistance = 20f;

    public float yawSensitivity = 10;

    public float pitchSensitivity = 10;

    public bool clampPitchAngle = true;
    public float minPitch = -20f;
    public float maxPitch = 80f;

    public bool allowPinchZoom = true;
    public float pinchZoomSensitivity = 1f;

    public bool smoothMotion = true;
    public float smoothZoomSpeed = 7f;
    public float smoothOrbitSpeed = 8.5f;

    public float panningSensitivity = 1f;
    public bool smoothPanning = true;
    public float smoothPanningSpeed = 12f;

    #endregion

    #region Public properties

    /// <summary>
    /// 切换镜头到观察某个点的时候 返回true 
    /// </summary>
    public bool IsStareMode()
    {
        return bStareMode;
    }

    /// <summary>
    /// 切换镜头到观察某个点的时候，在镜头到达初始位置之前 返回true
    /// </summary>
    public bool IsStareMoving()
    {
        return bStareMoving;
    }

    public bool IsMoving()
    {
        // True while any queued move, stare transition or drag easing is still running.
        return bMoveMode || bStareMoving || bDragMoveMode;

    }

    /// <summary>
    /// Current distance to the currentTarget
    /// </summary>
    public float Distance { get { return distance; } }

    /// <summary>
    /// 理想的Distance，Distance会向理想值靠近
    /// </summary>
    public float IdealDistance
    {
        get { return idealDistance; }

        set { idealDistance = Mathf.Clamp(value, minDistance, maxDistance); }
    }

    /// <summary>
    /// 绕y轴的角度，相机的当前的yaw
    /// </summary>
    public float Yaw
    {
        get { return yaw; }
    }

    /// <summary>
    /// 理想的yaw，Yaw会向理想靠近
    /// </summary>
    public float IdealYaw
    {

        get { return idealYaw; }

        set
        {
            idealYaw = value;
        }
    }


    public float Pitch
    {
        get { return pitch; }
    }


    /// <summary>
    /// 理想的pitch，Pitch会向理想靠近
    /// </summary>
    public float IdealPitch
    {
        get { return idealPitch; }
        set
        {
            // ClampAngle wraps the value once by 360 before clamping, so 370 becomes 10 before it
            // is checked against minPitch and maxPitch.
            idealPitch = clampPitchAngle ? ClampAngle(value, minPitch, maxPitch) : value;
        }
    }

    /// <summary>
    /// 理想的平移目标点，实际的panOffset会向理想靠近
    /// </summary>
    public Vector3 IdealPanOffset { get { return idealPanOffset; } set { idealPanOffset = value; } }

    /// <summary>
    /// 平移的偏移量
    /// </summary>
    public Vector3 PanOffset { get { return panOffset; } }

    /// <summary>
    /// 平移后的中心点
    /// </summary>
    public Vector3 GetCenterPoint()
    {
        // This is the point the camera looks at, since Update places the camera at distance behind
        // it.
        return target + panOffset;
    }


    #endregion

    #region Public member functions

    public void Init(GameObject camera)
    {

        cameraObject = camera;
    }

    public void SetControllerParameter(float floorHight, Rect region, float far, float near, float pitchMin, float pitchMax)
    {

        floor = floorHight;

        minDistance = near;
        maxDistance = far;

        minPitch = pitchMin;
        maxPitch = pitchMax;

        panRegion = region;


    }

    public void SetDir(Vector3 dir)
    {
        Quaternion a = Quaternion.LookRotation(dir, Vector3.up);

        // Only the ideal angles change here, and Update turns the camera toward them.
        idealYaw = a.eulerAngles.y;
        // Euler pitch is mapped from the 0 to 360 range to -180 to 180 and goes to the field without the pitch clamp.
        idealPitch = Mathf.DeltaAngle(0f, a.eulerAngles.x);
    }


    /// <summary>
    /// 设置镜头为特定位置特定方向
    /// </summary>
    public void SetPosDir(Vector3 pos, Vector3 dir)
    {
        cameraObject.transform.position = pos;
        cameraObject.transform.rotation = Quaternion.LookRotation(dir, Vector3.up);

        Vector3 camPos = cameraObject.transform.position;
        Vector3 camDir = cameraObject.transform.forward;
        // Intersects the view ray with the plane y = floor: t = (floor - y) / forward.y. For a
        // camera at y 10 with forward (0, -0.6, 0.8) and floor 0, t is 16.67, so target lies 13.33
        // ahead on the ground and distance is 16.67.
        target = camPos + (floor - camPos.y) / camDir.y * camDir;
        // Only IdealDistance is clamped here. AcceptIdealParams then copies it into distance, so a
        // ray longer than maxDistance makes the next Update pull the camera in along its ray.
        IdealDistance = distance = Vector3.Distance(target, pos);
        // Panning must be zeroed first so that AcceptIdealParams copies a zero offset.
        // AcceptIdealParams also reads the rotation set above.
        ResetPanning();
        AcceptIdealParams();
    }

    public void StareAt(Vector3 pos, float yaw, float pitch, float distance)
    {
        // Saves only on the first stare, so chained stares still return to the view from before
        // any of them.
        if (!bStareMode)
        {
            bStareMode = true;
            saveDistanceBeforeStare = IdealDistance;
            saveYawBeforeStare = IdealYaw;
            savePitchBeforeStare = IdealPitch;
            savePosBeforeStare = idealPanOffset;
        }
        bStareMoving = true;
        // The pan offset is measured from target. Yaw and pitch are written to the fields
        // directly, so no pitch clamp applies.
        idealPanOffset = pos - target;
        idealYaw = yaw;
        idealPitch = pitch;
        idealDistance = distance;

    }

    public void CancelStare()
    {
        if (!bStareMode)
            return;
        bStareMode = false;
        // Setting this keeps IsMoving true while the camera eases back, until Update sees it
        // arrive.
        bStareMoving = true;

        idealPitch = savePitchBeforeStare;
        idealYaw = saveYawBeforeStare;
        idealPanOffset = savePosBeforeStare;
        idealDistance = saveDistanceBeforeStare;
    }

    public bool CheckNeedMoveTo(Vector2 pos)
    {
        // Compares the destination's ground offset with the current pan offset, including its y.
        // With target at the origin, pos (1, 0) and panOffset (0.97, 0, 0), the gap is 0.03, so it
        // returns false.
        if (Vector3.Distance(new Vector3(pos.x - target.x, 0, pos.y - target.z), panOffset) > 0.05f)
        {
            return true;
        }
        return false;
    }

    public void AddMoveDest(Vector2 pos)
    {
        // The first destination takes effect at once, and later ones wait in the queue. The y of
        // the pan offset is left unchanged.
        if (!bMoveMode)
        {
            bMoveMode = true;
            idealPanOffset.x = pos.x - target.x;
            idealPanOffset.z = pos.y - target.z;
        }
        else
        {
            moveDestList.Add(pos);
        }
    }

    public void OnDragMove(Vector2 fingerPos, Vector2 delta)
    {
        if (bMoveMode || bStareMode)
            return;
        // The step is scaled by the current distance, so panning is faster when zoomed out. A
        // delta.x of 100 at distance 10 gives -0.7. The minus sign moves the view against the
        // finger.
        float deltaX = -0.0007f * panningSensitivity * delta.x * distance;
        float deltaZ = -0.0007f * panningSensitivity * delta.y * distance;
        Vector3 offset = new Vector3(deltaX, 0, deltaZ);
        Quaternion gg = cameraObject.transform.rotation;
        // Keeping only the y and w components drops pitch and roll, so the offset stays on the
        // ground plane and follows the camera's heading.
        gg.x = 0; gg.z = 0;
        offset = gg * offset;
        IdealPanOffset += offset;

        bDragMoveMode = true;
        // Clamps the ideal pan offset only after it has been added to, so the eased offset never
        // aims outside panRegion.
        CheckPanRegion();

    }

    public void OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        if (bMoveMode || bStareMode)
            return;
        if (allowPinchZoom)
        {
            // A positive delta zooms in. The IdealDistance setter keeps the result between
            // minDistance and maxDistance.
            IdealDistance -= delta * pinchZoomSensitivity;
        }


    }


    //Two finger drag, can only rotate vertically
    public void OnTwoFingerDragMove(Vector2 fingerPos, Vector2 delta)
    {

        if (bMoveMode || bStareMode)
            return;
        // For example, a delta.y of 50 with sensitivity 10 lowers the ideal pitch by 10 degrees
        // before clamping.
        IdealPitch -= delta.y * pitchSensitivity * 0.02f;

    }

    public void OnFingerRotate(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta)
    {
        if (bMoveMode || bStareMode)
            return;
        IdealYaw += rotationAngleDelta;

    }

    public void Update()
    {

        if (smoothMotion)
        {
            // Lerp by deltaTime times speed moves a fixed fraction of the remaining gap each
            // frame, about 0.12 at 60 fps with speed 7. Lerp caps the fraction at 1, so on a very
            // long frame it snaps.
            distance = Mathf.Lerp(distance, IdealDistance, Time.deltaTime * smoothZoomSpeed);
            yaw = Mathf.Lerp(yaw, IdealYaw, Time.deltaTime * smoothOrbitSpeed);
            pitch = Mathf.Lerp(pitch, IdealPitch, Time.deltaTime * smoothOrbitSpeed);
        }
        else
        {
            distance = IdealDistance;
            yaw = IdealYaw;
            pitch = IdealPitch;
        }

        if (smoothPanning)
            panOffset = Vector3.Lerp(panOffset, idealPanOffset, Time.deltaTime * smoothPanningSpeed);
        else
            panOffset = idealPanOffset;

        // Drag mode ends once the eased pan offset is within 0.1 of the ideal one.
        if (bDragMoveMode && Vector3.Distance(panOffset, IdealPanOffset) < 0.1f)
        {
            bDragMoveMode = false;
            if (OnDragMoveOver != null)
                OnDragMoveOver();
        }
        if (bMoveMode && Vector3.Distance(panOffset, IdealPanOffset) < 0.05f)
        {
            // When the queue is empty, angles and distance snap to their ideal values so the move
            // finishes exactly. Otherwise the next queued destination becomes the new ideal pan
            // offset.
            if (moveDestList.Count == 0)
            {
                bMoveMode = false;
                distance = IdealDistance;
                yaw = IdealYaw;
                pitch = IdealPitch;
                if (OnMoveOver != null)
                    OnMoveOver();
            }
            else
            {
                Vector2 pos = moveDestList[0];
                idealPanOffset.x = pos.x - target.x;
                idealPanOffset.z = pos.y - target.z;
                moveDestList.RemoveAt(0);
            }
        }

        // The stare transition counts as done once the pan offset is within 0.1 and the distance
        // is within 3 of the ideal one. Angles are not checked.
        if (bStareMoving && Vector3.Distance(panOffset, IdealPanOffset) < 0.1f && Math.Abs(idealDistance - distance) < 3.0f)
        {
            bStareMoving = false;
        }

        Quaternion rotation = Quaternion.Euler(pitch, yaw, 0);

        // Rotation is set first because the position below uses the new forward vector.
        cameraObject.transform.rotation = rotation;
        cameraObject.transform.position = target + panOffset - distance * cameraObject.transform.forward;

    }

    void CheckPanRegion()
    {
        // Each axis is clamped on its own, turning the rect bounds into offsets from target.
        if (target.x + IdealPanOffset.x < panRegion.xMin)
        {
            idealPanOffset.x = panRegion.xMin - target.x;
        }
        if (target.x + IdealPanOffset.x > panRegion.xMax)
        {
            idealPanOffset.x = panRegion.xMax - target.x;
        }
        if (target.z + IdealPanOffset.z < panRegion.yMin)
        {
            idealPanOffset.z = panRegion.yMin - target.z;
        }
        if (target.z + IdealPanOffset.z > panRegion.yMax)
        {
            idealPanOffset.z = panRegion.yMax - target.z;
        }
    }

    #endregion

    #region Private helper functions

    private static float ClampAngle(float angle, float min, float max)
    {
        // Wraps by 360 only once, so an input beyond ±720 stays outside ±360 before clamping.
        if (angle < -360f) angle += 360f;
        if (angle > 360f) angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Reset the current target's pan offset.
    /// </summary>
    public void ResetPanning()
    {
        panOffset = IdealPanOffset = Vector3.zero;
    }

    /// <summary>
    /// Cause the controller's current distance an angle to become
    /// whatever was last set by pitch and yaw, rather than smoothly
    /// approaching the "idealized" parameters over time.
    /// </summary>
    public void AcceptIdealParams()
    {
        // Takes the angles the transform actually has, so the view does not jump. Euler angles
        // read back in the 0 to 360 range, so pitch is mapped to -180 to 180 and IdealPitch clamps it.
        Vector3 angles = cameraObject.transform.eulerAngles;
        // The ideal values are taken from the transform, so the view does not jump on the next
        // Update.
        distance = IdealDistance;
        yaw = IdealYaw = angles.y;
        pitch = IdealPitch = Mathf.DeltaAngle(0f, angles.x);
        IdealPanOffset = panOffset;
    }

    #endregion
}
