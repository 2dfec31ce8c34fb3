/*
 * Checks the list and colour extension methods. Random picks reach every element, and an empty
 * list throws. RemoveLast drops only the tail. Colour comparison and stepping work channel by
 * channel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ExtensionsTests
{
	[Fact]
	public void GetRandomElementCanReturnEveryElementAndThrowsOnAnEmptyList()
	{
		var list = new List<int> { 1, 2, 3 };
		var seen = new HashSet<int>();
		// Each draw picks from three values, so 100 draws are enough for all three to show up and
		// fill the set.
		for (int i = 0; i < 100; i++)
		{
			seen.Add(list.GetRandomElement());
		}
		Assert.Equal(3, seen.Count);
		Assert.Throws<ArgumentOutOfRangeException>(() => new List<int>().GetRandomElement());
	}

	[Fact]
	public void RemoveLastRemovesOnlyTheLastElement()
	{
		var list = new List<int> { 1, 2, 3 };
		list.RemoveLast();
		Assert.Equal(new[] { 1, 2 }, list);
	}

	[Fact]
	public void IsValueEqualToHoldsInsideTheToleranceOnEveryChannel()
	{
		Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		Assert.True(color.IsValueEqualTo(new Color(0.54f, 0.46f, 0.54f, 0.46f), 0.05f));
		Assert.False(color.IsValueEqualTo(new Color(0.5f, 0.5f, 0.5f, 0.56f), 0.05f));
	}

	[Fact]
	public void ColorMoveTowardsStepsByAtMostTAndStopsAtTheTarget()
	{
		// Each channel moves on its own by at most 0.1. Red goes 0→0.1. Green stops at its target
		// of 0.05. Blue goes 0→-0.1. Alpha is already at its target.
		Color moved = new Color(0, 0, 0, 0).MoveTowards(new Color(1, 0.05f, -1, 0), 0.1f);
		Assert.Equal(new Color(0.1f, 0.05f, -0.1f, 0), moved);
	}
}
