/*
 * Launches an external executable from StreamingAssets and reports when it exits. Awake records
 * the window that is active at start-up. Run starts the process only when no launched app is open.
 * The Exited handler brings that window back to the front and marks the state Closing, and the
 * next Update turns Closing into Closed and raises OnAppClosed. State therefore cycles Closed,
 * Open, Closing, Closed. Process.Exited is raised on another thread, so routing the event through
 * Update keeps OnAppClosed on Unity's main thread.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class AppLauncher : MonoBehaviour {

    [SerializeField]
    private string streamingAssetsPath;
    private IntPtr applicationWindow;
    private System.Diagnostics.Process currentProcess;
    private MonoBehaviour handler;
    private AppState state;

    public string StreamingAssetsPath
    {
        get
        {
            return streamingAssetsPath;
        }
        set
        {
            streamingAssetsPath = value;
        }
    }

    public event Action OnAppClosed;

    [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
    private static extern UInt32 GetActiveWindow();

    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    public void Awake()
    {
        // The handle is read once here and reused by every later refocus.
        applicationWindow = (IntPtr) GetActiveWindow();
        state = AppState.Closed;
    }

    private void Update()
    {
        if (state == AppState.Closing)
        {
            state = AppState.Closed;
            OnAppClosed?.Invoke();
        }
    }

    enum AppState
    {
        Open,
        Closing,
        Closed
    }

    public void Run()
    {
        if (state != AppState.Open)
        {
            // The previous app has exited; its process is released before the next one starts.
            currentProcess?.Dispose();
            currentProcess = GetExeProcess();
            // Exited is only raised if EnableRaisingEvents is set before the process ends.
            currentProcess.EnableRaisingEvents = true;
            currentProcess.Exited += OnCurrentAppClosed;
            currentProcess.Start();
            state = AppState.Open;
        }
    }

    private void OnCurrentAppClosed(object sender, EventArgs e)
    {
        FocusOnApplicationWindow();
        state = AppState.Closing;
        currentProcess.Exited -= OnCurrentAppClosed;

    }

    private void FocusOnApplicationWindow()
    {
        SetForegroundWindow(applicationWindow);
    }

    private System.Diagnostics.Process GetExeProcess()
    {
        return new System.Diagnostics.Process()
        {
            StartInfo = new System.Diagnostics.ProcessStartInfo(Application.dataPath + "/StreamingAssets/" + streamingAssetsPath)
        };
    }

}
