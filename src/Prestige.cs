/*
 * Static class that nests three enums: a time span, a category and a sort order.
 */
using System;


	public static class Prestige
	{
		public enum Time
		{
			Weekly,
			AllTime
		}
		
		public enum Type
		{
			Total,
			Combat,
			Production,
			Friend,
			Achievements
		}
		
		public enum Order
		{
			Desc,
			Asc
		}
	}
