/*
 * Switches the UI between portrait and landscape layouts, either when the device rotates or when
 * the C or V key is pressed. In each case it invokes the matching button's onClick, then sets the
 * left padding of two grids to 0 for portrait or 128 for landscape.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOrient : MonoBehaviour
{
	[SerializeField]
	Button ExecutePortrait;
	[SerializeField]
	Button ExecuteLandscape;

	[SerializeField]
	GridLayoutGroup Grid128Need1;
	[SerializeField]
	GridLayoutGroup Grid128Need2;

	private DeviceOrientation _lastDeviceOrientation;

	private void SetGrids128Need(bool need)
	{
		if (need)
		{
			Grid128Need1.padding.left = 128;
			Grid128Need2.padding.left = 128;
		}
		else
		{
			Grid128Need1.padding.left = 0;
			Grid128Need2.padding.left = 0;
		}
	}

	void Start()
	{
		_lastDeviceOrientation = Input.deviceOrientation;
	}

	void Update()
	{
		// Acts only on a change; other orientations such as face up or unknown are still recorded
		// as the last one but trigger nothing.
		if (_lastDeviceOrientation != Input.deviceOrientation)
		{

			if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
			{
				ExecutePortrait.onClick.Invoke();
				SetGrids128Need(false);
			}
			else if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
			{
				ExecuteLandscape.onClick.Invoke();
				SetGrids128Need(true);
			}
			_lastDeviceOrientation = Input.deviceOrientation;
		}

		//девайс далеко не везде поворачивается, хоть тут и крутится, поэтому ждем этого так как клавиша здесь проще всего
		if(Input.GetKeyDown(KeyCode.C))
		{
			ExecutePortrait.onClick.Invoke();
			SetGrids128Need(false);
		}
		else if(Input.GetKeyDown(KeyCode.V))
		{
			ExecuteLandscape.onClick.Invoke();
			SetGrids128Need(true);
		}
	}
}
