/*
 * Lists four sort orders, numbered implicitly from zero.
 */
using System;
namespace Customize
{
	public enum eSortOrder
	{
		Get,
		History,
		Rarity,
		Type,
		/// <summary>
		/// Max takes the value 4, the count of the orders above it.
		/// </summary>
		Max,
	}
}
