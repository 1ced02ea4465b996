/*
 * Shows a wait message during a purchase and animates its dots until a result text replaces it,
 * then reveals a continue button that closes the screen. Instance finds the component in the scene
 * or, failing that, adds one to a new object. The expected order is Toggle(true), SetWaiting,
 * SetResult, SetFinished, then the button click.
 */
using UnityEngine;

public class PurchaseWaitingScreen : MonoBehaviour {
    private static PurchaseWaitingScreen ms_Instance;

    public GameObjectButton _ContinueButton;

    private bool _Visible;
    public GameObject _GameObject;

    public Fake3DTextmesh _Text;

    private bool _IsProcessing;

    public static PurchaseWaitingScreen Instance
    {
        get
        {
            if (ms_Instance == null) {
                ms_Instance = FindObjectOfType(typeof(PurchaseWaitingScreen)) as PurchaseWaitingScreen;
                if (ms_Instance == null) {
                    Debug.LogError("creating new purchase screen");
                    GameObject instanceObject = new GameObject();
                    instanceObject.AddComponent("PurchaseWaitingScreen");
                    instanceObject.name = "PurchaseWaitingScreen";
                    ms_Instance = FindObjectOfType(typeof(PurchaseWaitingScreen)) as PurchaseWaitingScreen;
                }
            }
            return ms_Instance;
        }
    }

    void Start() {
        _ContinueButton.OnClicked += new OnSimpleEventHandler(ContinueClicked);
    }

    void ContinueClicked() {
        Toggle(false);
        _IsProcessing = false;

    }

    public bool IsProcessing {
        get { return _IsProcessing; }
    }

    /// <summary>
    /// Each call resets the text to the wait message and hides the continue button; hiding also
    /// clears the processing flag.
    /// </summary>
    public void Toggle(bool pVisible) {
        _Text.Text = "PLEASE WAIT\n";
        _Visible = pVisible;
        _ContinueButton.gameObject.SetActive(false);

        _GameObject.SetActive(pVisible);

        if (!pVisible) {
            _IsProcessing = false;
        }
    }

    public void SetWaiting() {
        _IsProcessing = true;
    }

    public void SetFinished() {
        _ContinueButton.gameObject.SetActive(true);
    }

    public void SetResult(string pMessage) {
        _Text.Text = pMessage;
    }

    void Update() {
        if (!_Visible) {
            return;
        }

        if (_Text.Text.Contains("PLEASE WAIT")) {
            string dots = string.Empty;
            // (int)(time * 1.5) % 3 gives 0 to 2, and the loop adds one dot more than that, so 1
            // to 3 dots cycle every 2 seconds; at 1.0 s it shows 2. This runs only while the text
            // holds the wait message, so SetResult stops the animation.
            for (int i = ((int) (Time.timeSinceLevelLoad * 1.5f)) % 3; i >= 0; i--) {
                dots += ".";
            }
            _Text.Text = "PLEASE WAIT\n" + dots;
        }
    }
}
