/*
 * Shows a car model that spins in place and, for a morphing car, loops between a normal and a
 * running shape. Assigning CarObj builds the model under this object with a flattened gray shadow
 * and an outline on the body box. It builds either one prefab or, for an unbought multi-show car
 * with sub-car IDs, one hidden instance per sub-car, shown in turn. Clear must run before CarObj
 * is reassigned, as OnEnable does, because the setter adds instances without removing old ones.
 */
using System.Collections.Generic;
using Common;
using DataObj;
using UnityEngine;

public class CarShowAnimation : MonoBehaviour {

    public Transform NormalTransform;
    public Transform RunningTransform;
    public float startAngle = 0f;
    /// <summary>
    /// When true, Start and OnEnable load the player's last used car instead of waiting for CarObj
    /// to be assigned.
    /// </summary>
    public bool IsCurrentCarId = false;
    /// <summary>
    /// Called with the 1-based index of the newly shown sub-car each time the multi-shape rotation
    /// advances.
    /// </summary>
    public OnCarChanged onCarChanged;
    public delegate void OnCarChanged(int level);



    enum AnimationType {
        Normal = 0,
        Running = 1,
        ToRunning = 3,
        ToNormal = 4,
    }


    private bool isMultiShapes = false;
    private IList<GameObject> carList;
    private GameObject carGO;
    /// <summary>
    /// Seconds spent in the current shape-loop state; separate from delataTime, which times the
    /// sub-car rotation.
    /// </summary>
    private float deltaTime = 0f;
    private int periodSeconds = 5;
    private DataObj.CarObj carObj;
    /// <summary>
    /// Seconds the Normal and Running states hold before morphing; periodSeconds above is the time
    /// for one full turn.
    /// </summary>
    private int peroidTime = 5;
    private int animationSpeed = 1;
    /// <summary>
    /// Flattened copy of CarBody; its Normal and Running children are toggled with the real ones so
    /// the shadow matches the shape.
    /// </summary>
    private Transform shadow;
    private Transform shadowNormal;
    private Transform shadowRunning;
    private AnimationType currType = AnimationType.Normal;
    private int currentIdx = 0;
    private float delataTime = 0f;
    private float showPeriod = 2f;

    void Start() {
        transform.Rotate(Vector3.up * startAngle);
        if (IsCurrentCarId) {
            CarObj = getCurrentCar();
        }
    }

    // Update is called once per frame
    void LateUpdate() {

        PlayAnimation();
        // With periodSeconds 5 and a 0.02 s frame this is 360 * 0.02 / 5 = 1.44 degrees, one full
        // turn every 5 seconds.
        float angle = 360 * Time.deltaTime / periodSeconds;
        transform.Rotate(Vector3.up * angle);


        displayCarsOrderly();
    }


    public bool IsMultiShapes {
        get {
            return isMultiShapes;
        }
    }

    void PlayAnimation() {
        if (NormalTransform == null || RunningTransform == null) {
            return;
        }
        // deltaTime is reset when a morph starts, not when it ends, so the Running hold includes
        // the forward morph's duration.
        deltaTime += Time.deltaTime;
        // Normal held long enough: play Morph forward from its start while the Normal object is
        // still shown.
        if (currType == AnimationType.Normal && deltaTime > peroidTime) {
            NormalTransform.gameObject.SetActive(true);
            RunningTransform.gameObject.SetActive(false);
            shadowNormal.gameObject.SetActive(true);
            shadowRunning.gameObject.SetActive(false);
            NormalTransform.animation["Morph"].normalizedTime = 0;
            NormalTransform.animation["Morph"].speed = 1;
            NormalTransform.animation.Play();
            currType = AnimationType.ToRunning;
            deltaTime = 0;
        } else if (currType == AnimationType.ToRunning && !NormalTransform.animation.isPlaying) {
            NormalTransform.gameObject.SetActive(false);
            RunningTransform.gameObject.SetActive(true);
            shadowNormal.gameObject.SetActive(false);
            shadowRunning.gameObject.SetActive(true);
            RunningTransform.animation.Play();
            currType = AnimationType.Running;
        } else if (currType == AnimationType.Running && deltaTime > peroidTime) {
            NormalTransform.gameObject.SetActive(true);
            RunningTransform.gameObject.SetActive(false);
            shadowNormal.gameObject.SetActive(true);
            shadowRunning.gameObject.SetActive(false);
            NormalTransform.animation["Morph"].normalizedTime = 1;
            NormalTransform.animation["Morph"].speed = -1;
            NormalTransform.animation.Play();
            currType = AnimationType.ToNormal;
            deltaTime = 0f;
        } else if (currType == AnimationType.ToNormal && !NormalTransform.animation.isPlaying) {
            deltaTime = 0;
            NormalTransform.gameObject.SetActive(true);
            RunningTransform.gameObject.SetActive(false);
            shadowNormal.gameObject.SetActive(true);
            shadowRunning.gameObject.SetActive(false);
            NormalTransform.animation.Stop();
            currType = AnimationType.Normal;
        }
    }

    public DataObj.CarObj CarObj {
        get {
            return carObj;
        }
        set {
            carObj = value;
            if (carObj == null) {
                return;
            }
            // Multi-shape mode needs the car unbought, IsPreMultiShow set and sub-car IDs found;
            // otherwise the current prefab is used.
            bool hasBought = GlobalUtils.HasCarBought(carObj.carId);
            BetterList<string> subCarIds = null;
            isMultiShapes = false;
            if (!hasBought && carObj.IsPreMultiShow) {
                subCarIds = ConfigUtil.Instance.GetCarSubIds(carObj.carId);
                if (subCarIds != null) {
                    isMultiShapes = true;
                }
            }
            if (isMultiShapes) {
                carList = new List<GameObject>();
                // Each sub-car is parented here with a reset local transform, gets its own shadow
                // and outline, and starts hidden.
                foreach (string id in subCarIds) {
                    carGO = Instantiate(Resources.Load(GlobalUtils.GetCarFilePathById(id))) as GameObject;
                    carGO.transform.parent = gameObject.transform;
                    carGO.transform.localPosition = Vector3.zero;
                    carGO.transform.localScale = Vector3.one;
                    carGO.transform.localRotation = Quaternion.identity;
                    createShadow();
                    CreateOutline();
                    NGUITools.SetActive(carGO, false);
                    isMultiShapes = true;
                    carList.Add(carGO);
                }
                // Shows sub-car 0 without firing onCarChanged; the first callback comes when the
                // rotation advances.
                showCarOfIdx(0);
                displayCarsOrderly();
            } else {
                carGO = Instantiate(Resources.Load(carObj.CurrentCarPrefabFile)) as GameObject;
                carGO.transform.parent = gameObject.transform;
                carGO.transform.localPosition = Vector3.zero;
                carGO.transform.localScale = Vector3.one;
                carGO.transform.localRotation = Quaternion.identity;
                Animation[] anims = carGO.GetComponentsInChildren<Animation>();
                if (anims != null && anims.Length > 0) {
                    GameObject carBody = carGO.transform.FindChild("CarBody").gameObject;
                    NormalTransform = carBody.transform.FindChild("Normal");
                    RunningTransform = carBody.transform.FindChild("Running");
                    NormalTransform.gameObject.SetActive(true);
                    RunningTransform.gameObject.SetActive(false);
                    currType = AnimationType.Normal;
                }
                createShadow();
                CreateOutline();
            }
        }
    }

    void createShadow() {
        Transform body = carGO.transform.FindChild("CarBody");
        if (body == null) {
            return;
        }
        // The shadow is a clone of CarBody squashed to 1% height and 5% wider and deeper, set at
        // ground level under the body.
        shadow = Instantiate(body) as Transform;
        shadow.parent = carGO.transform;
        shadow.localScale = new Vector3(1.05f, 0.01f, 1.05f);
        shadow.localPosition = new Vector3(body.localPosition.x, 0f, body.localPosition.z);
        shadow.localRotation = body.localRotation;

        if (NormalTransform != null && RunningTransform != null) {
            shadowNormal = shadow.FindChild("Normal");
            shadowRunning = shadow.FindChild("Running");
            // GetComponentsInChildren skips inactive objects, so the Running shadow is switched on
            // for its renderers to get the gray material, then off again below.
            shadowRunning.gameObject.SetActive(true);
        }

        Component[] meshRenders = shadow.GetComponentsInChildren(typeof(MeshRenderer));
        Material material = new Material(Shader.Find("Diffuse"));
        material.color = Color.gray;
        foreach (Component renderer in meshRenders) {
            (renderer as MeshRenderer).material = material;
        }
        if (RunningTransform != null) {
            shadowRunning.gameObject.SetActive(false);
        }
    }

    void CreateOutline() {
        Transform body = carGO.transform.FindChild("CarBody/Box");
        if (body == null) {
            return;
        }
        MeshRenderer renderer = body.GetComponent<MeshRenderer>();
        // Reading renderer.material gives this renderer its own material copy, so the outline
        // settings stay on this car.
        renderer.material.shader = Shader.Find("Outline");
        renderer.material.SetFloat("_Outline", 0.007f);
    }

    /// <summary>
    /// Destroys the shown car, and in multi-shape mode every sub-car.
    /// </summary>
    public void Clear() {
        if (carGO != null) {
            Destroy(carGO);
        }
        if (isMultiShapes) {
            foreach (GameObject go in carList) {
                Destroy(go);
            }
        }
    }

    void displayCarsOrderly() {
        if (!isMultiShapes) {
            return;
        }
        // Every showPeriod seconds the index advances and wraps: with 3 sub-cars it goes 0, 1, 2,
        // 0 and onCarChanged receives 2, 3, 1.
        delataTime += Time.deltaTime;
        if (delataTime >= showPeriod) {
            //showing
            delataTime = 0f;
            currentIdx++;
            currentIdx = currentIdx % carList.Count;
            if (onCarChanged != null) {
                onCarChanged(currentIdx + 1);
            }
            showCarOfIdx(currentIdx);
        }
    }

    void showCarOfIdx(int idx) {
        if (carList == null || carList.Count <= 0) {
            return;
        }
        for (int i = 0; i < carList.Count; i++) {
            if (idx == i) {
                NGUITools.SetActive(carList[i], true);
            } else {
                NGUITools.SetActive(carList[i], false);
            }
        }
    }

    /// <summary>
    /// Falls back to CAR-1 when no last car is stored; the dictionary indexer throws if the ID is
    /// not among the player's cars.
    /// </summary>
    CarObj getCurrentCar() {
        string carId = GlobalData.Player.lastCarId;
        if (string.IsNullOrEmpty(carId)) {
            carId = "CAR-1";
        }
        return GlobalData.Player.cars[carId];
    }

    /// <summary>
    /// On the first enable, before Start, carObj is null, so Start does the first load; later
    /// enables reload the current car or rebuild an animated car so its loop restarts.
    /// </summary>
    void OnEnable() {
        if (IsCurrentCarId && carObj != null) {
            Clear();
            CarObj = getCurrentCar();
        } else if (RunningTransform != null && NormalTransform != null) {
            Clear();
            CarObj = carObj;
        }
    }
}
