using UnityEngine;

namespace Telretor.Entities
{
	/// <summary>
	/// Writes the UnityEngine.UI.Text label on the same object.
	/// </summary>
	public class Text : Node
	{
		/// <summary>
		/// Format of SetData, such as "{0}:{1}:{2}"; when empty the values are written one after
		/// another.
		/// </summary>
		[Header("Text settings")]
		public string format;

		public virtual void SetText(string text)
		{
			GetComponent<UnityEngine.UI.Text>().text = text;
		}

		public virtual void SetData(params object[] data)
		{
			if(string.IsNullOrEmpty(format))
			{
				SetText(string.Concat(data));
			}
			else
			{
				SetText(string.Format(format, data));
			}
		}
	}
}
