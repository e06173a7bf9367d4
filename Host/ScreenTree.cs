// The host's view of the screen: finds the active objects a command names, and prints the active
// objects that carry UI or map components as a tree.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class ScreenTree
	{
		/// <summary>Runs act on the component of the last created active object of that name (or
		/// under it); says so when there is none.</summary>
		public static bool Find<T>(string name, Action<T> act, bool complain = true) where T : Component
		{
			T found = null;
			foreach (GameObject root in Player.Roots)
				Search(root.transform, name, ref found);
			if (found != null)
				act(found);
			else if (complain)
				Console.WriteLine("no " + typeof(T).Name + " named " + name);
			return found != null;
		}

		private static void Search<T>(Transform node, string name, ref T found) where T : Component
		{
			// An inactive node hides its whole subtree.
			if (!node.gameObject.activeInHierarchy)
				return;
			// The component may sit on the named node or below it.
			if (node.name == name && node.GetComponentInChildren<T>() != null)
				found = node.GetComponentInChildren<T>();
			foreach (Transform child in node)
				Search(child, name, ref found);
		}

		public static string Show()
		{
			StringBuilder text = new StringBuilder();
			List<Transform> roots = new List<Transform>();
			foreach (GameObject root in Player.Roots)
				roots.Add(root.transform);
			// Roots start at depth 0, and each level indents two spaces.
			Print(roots, 0, text);
			return text.ToString();
		}

		/// <summary>
		/// Runs of adjacent active siblings with the same name print once: three Rows give "Row
		/// x3", with only the first Row's description and children.
		/// </summary>
		private static void Print(List<Transform> nodes, int depth, StringBuilder text)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				Transform node = nodes[i];
				if (!node.gameObject.activeInHierarchy || !Shows(node))
					continue;
				int same = 1;
				// Counting checks only name and activity, not Shows; a differently named sibling
				// between them splits the run.
				while (i + same < nodes.Count && nodes[i + same].name == node.name && nodes[i + same].gameObject.activeInHierarchy)
					same++;
				text.Append(new string(' ', depth * 2)).Append(node.name);
				if (same > 1)
					text.Append(" x").Append(same);
				text.Append(Describe(node.gameObject)).Append('\n');
				List<Transform> children = new List<Transform>();
				foreach (Transform child in node)
					children.Add(child);
				Print(children, depth + 1, text);
				// Skips the siblings already counted into the run.
				i += same - 1;
			}
		}

		/// <summary>
		/// True when the node or any active descendant has something to describe, so empty branches
		/// are left out.
		/// </summary>
		private static bool Shows(Transform node)
		{
			if (Describe(node.gameObject).Length > 0)
				return true;
			foreach (Transform child in node)
				if (child.gameObject.activeInHierarchy && Shows(child))
					return true;
			return false;
		}

		private static string Describe(GameObject o)
		{
			StringBuilder text = new StringBuilder();
			if (o.GetComponent<Text>() != null)
				text.Append(" \"").Append(o.GetComponent<Text>().text.Replace("\n", "\\n")).Append('"');
			if (o.GetComponent<InputField>() != null)
				text.Append(" [").Append(o.GetComponent<InputField>().text).Append(']');
			if (o.GetComponent<Button>() != null)
				text.Append(" (button)");
			if (o.GetComponent<Toggle>() != null)
				text.Append(o.GetComponent<Toggle>().isOn ? " (on)" : " (off)");
			if (o.GetComponent<Slider>() != null)
				text.Append(" slider=").Append(o.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture));
			if (o.GetComponent<Image>() != null && o.GetComponent<Image>().sprite != null)
				text.Append(" image=").Append(o.GetComponent<Image>().sprite.name);
			// x prints as east and z as north, rounded: (12.6, 0, -3.2) gives " at 13m east -3m
			// north".
			if (o.GetComponent<SetGeolocation>() != null)
				text.Append(string.Format(CultureInfo.InvariantCulture, " at {0:0}m east {1:0}m north", o.transform.position.x, o.transform.position.z));
			return text.ToString();
		}
	}
}
