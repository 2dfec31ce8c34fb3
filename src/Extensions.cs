/*
 * Small helpers on List and Color: pick a random element, drop the last element, compare colors
 * per channel within a tolerance, and step a color toward a target.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class Extensions
{
	//Ramdom element in tha list!!!
	public static T GetRandomElement<T>(this List<T> list)
	{
		// The integer Range excludes its maximum, so every index from 0 to Count-1 can come up; an
		// empty list throws.
		return list[Random.Range(0, list.Count)];
	}
	
	//Yep that's how I remove the last element of a list
	public static void RemoveLast<T>(this List<T> list)
	{
		// Throws on an empty list.
		list.RemoveAt(list.Count - 1);
	}
	
	public static bool IsValueEqualTo(this Color color, Color target, float episilon)
	{
		// All four channels, alpha included, must be within episilon.
		return Mathf.Abs(color.r - target.r) <= episilon && Mathf.Abs(color.g - target.g) <= episilon && Mathf.Abs(color.b - target.b) <= episilon && Mathf.Abs(color.a - target.a) <= episilon;
	}
	
	public static Color MoveTowards(this Color color, Color target, float t)
	{
		Color result = color;
		// Each channel moves at most t and stops on the target without overshooting.
		result.r = Mathf.MoveTowards(result.r, target.r, t);
		result.g = Mathf.MoveTowards(result.g, target.g, t);
		result.b = Mathf.MoveTowards(result.b, target.b, t);
		result.a = Mathf.MoveTowards(result.a, target.a, t);
		return result;
	}
	
}
