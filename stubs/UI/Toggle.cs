// Stand-in for Unity's UI Toggle and ToggleGroup: holds whether it is on; a change tells the
// listeners, and turning on a grouped toggle turns the others of its group off.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : MonoBehaviour
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		private bool on;
		private ToggleGroup toggleGroup;
		public ToggleEvent onValueChanged = new ToggleEvent();

		/// <summary>
		/// What a tap sets (the host: click Toggle#N set_isOn true).
		/// </summary>
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (on && toggleGroup != null) toggleGroup.NotifyToggleOn(this);
				onValueChanged.Invoke(on);
			}
		}

		public ToggleGroup group
		{
			get { return toggleGroup; }
			set
			{
				toggleGroup = value;
				if (value != null) value.RegisterToggle(this);
			}
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		private List<Toggle> toggles = new List<Toggle>();

		public void RegisterToggle(Toggle _toggle)
		{
			if (!toggles.Contains(_toggle)) toggles.Add(_toggle);
		}

		public void NotifyToggleOn(Toggle _toggle)
		{
			foreach (Toggle t in toggles)
			{
				if (t != _toggle) t.isOn = false;
			}
		}
	}
}
