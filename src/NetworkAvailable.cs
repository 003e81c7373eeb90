using UnityEngine;
using System.Collections;

/// <summary>
/// Checks the internet connection. The answer comes one frame later, so CancelPing can drop it.
/// </summary>
public class NetworkAvailable : MonoBehaviour {
    public delegate void OnCheckCompelte();

    /// <summary>
    /// Pings the network; with no connection it opens the "No Internet Connection" popup, whose
    /// OK runs _onFail (or just closes the popup).
    /// </summary>
    /// <param name="_onSuccess"> Called when connected, may be null. </param>
    /// <param name="_onFail"> Called by the popup's OK when not connected, may be null. </param>
    public void PingService(OnCheckCompelte _onSuccess, OnCheckCompelte _onFail = null) {
        StartCoroutine(Ping(_onSuccess, _onFail, true));
    }

    /// <summary>
    /// Same as PingService, without any popup: _onFail is called directly when not connected.
    /// </summary>
    public void SilentPingService(OnCheckCompelte _onSuccess, OnCheckCompelte _onFail) {
        StartCoroutine(Ping(_onSuccess, _onFail, false));
    }

    /// <summary>
    /// Drops every pending answer
    /// </summary>
    public void CancelPing() {
        StopAllCoroutines();
    }

    private IEnumerator Ping(OnCheckCompelte _onSuccess, OnCheckCompelte _onFail, bool _popup) {
        yield return null;
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            if (_onSuccess != null) {
                _onSuccess();
            }
        } else if (_popup) {
            UIManager.Instance.OpenInformationPopup("No Internet Connection", "Connect to the internet and try again.", "Ok", () => {
                if (_onFail != null) {
                    _onFail();
                } else {
                    UIManager.Instance.CloseInformationPopup();
                }
            });
        } else if (_onFail != null) {
            _onFail();
        }
    }
}
