/*
 * Small numeric helpers: rounding, inclusive range checks, and recursive Fibonacci and factorial.
 */
using System;

public static class MathExtensions
{
	public static int RoundToInt(this float value)
	{
		// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
		return (int) Math.Round(value);
	}

	public static bool IsBetween(this float number, float min, float max)
	{
		// Both ends of the range count as inside.
		return number >= min && number <= max;
	}

	public static bool IsBetween(this int number, int min, int max)
	{
		return number >= min && number <= max;
	}
	
	public static int Fibonacci(int n) 
	{
		if (n <= 1)
			return n;
		
		return Fibonacci(n - 2) + Fibonacci(n - 1);
	}
	
	public static int Factorial(int x)
	{
		if (x == 0)
		{
			return 1;
		}

		return x * Factorial(x - 1);
	}
	
}
