using System.Collections.Generic;
using UnityEngine;

namespace Telretor
{
	/// <summary>
	/// Copies of a reference node, kept under this object. Destroyed copies are reused; nothing is
	/// ever removed with Object.Destroy.
	/// </summary>
	public class Pool : MonoBehaviour
	{
		/// <summary>
		/// The template (kept inactive). Its first Node component is the one handed out.
		/// </summary>
		public Node reference;

		private List<Node> elements = new List<Node>();

		/// <summary>
		/// Creates a destroyed copy again, or a new copy when there is none.
		/// </summary>
		public Node Create()
		{
			foreach(Node element in elements)
			{
				if(!element.gameObject.activeSelf)
				{
					return element.Create();
				}
			}

			Node node = Object.Instantiate(reference.gameObject, transform).GetComponent<Node>();

			elements.Add(node);

			return node.Create();
		}

		/// <summary>
		/// Destroys every copy.
		/// </summary>
		public void Clear()
		{
			foreach(Node element in elements.ToArray())
			{
				element.Destroy(true);
			}
		}

		/// <summary>
		/// Every copy, the destroyed ones too.
		/// </summary>
		public List<Node> GetElements()
		{
			return elements;
		}

		public Node GetReference()
		{
			return reference;
		}
	}
}
