/*
 * Array helpers that treat small arrays as lists or sets. Every change builds a new array rather
 * than altering the input, so callers must store the return value. The set operations are built
 * from IndexOf, Contains and Add.
 */
using UnityEngine;

public static class ArrayWizard {

	// Add item to array
	public static int[] Add(int[] arr, int arg) {
		int arrLength = arr.Length;
		
		int[] newArr = new int[arrLength + 1];
		// Copies each element into a new array one slot longer, then puts arg in the last slot.
		for (int i = 0; i < arrLength; ++i) {
			newArr[i] = arr[i];
		}
		newArr[arrLength] = arg;

		return newArr;
	}
	public static RectTransform[] Add(RectTransform[] arr, RectTransform arg) {
		int arrLength = arr.Length;
		
		RectTransform[] newArr = new RectTransform[arrLength + 1];
		for (int i = 0; i < arrLength; ++i) {
			newArr[i] = arr[i];
		}
		newArr[arrLength] = arg;
		
		return newArr;
	}
	public static PuzzlePiece[] Add(PuzzlePiece[] arr, PuzzlePiece arg) {
		int arrLength = arr.Length;
		
		PuzzlePiece[] newArr = new PuzzlePiece[arrLength + 1];
		for (int i = 0; i < arrLength; ++i) {
			newArr[i] = arr[i];
		}
		newArr[arrLength] = arg;
		
		return newArr;
	}
	public static UIWidget[] Add(UIWidget[] arr, UIWidget arg) {
		int arrLength = arr.Length;
		
		UIWidget[] newArr = new UIWidget[arrLength + 1];
		for (int i = 0; i < arrLength; ++i) {
			newArr[i] = arr[i];
		}
		newArr[arrLength] = arg;
		
		return newArr;
	}

	// Remove first occurrence of item from array
	public static int[] Remove(int[] arr, int arg) {
		// When there is nothing to remove, the original array instance comes back, not a copy.
		if (arr.Length == 0 || !Contains(arr, arg)) {
			return arr;
		}
		
		int[] newArr = new int[arr.Length - 1];
		// factor becomes 1 after the first match is skipped, so later elements shift left by one.
		// Example: removing 5 from [3,5,5] gives [3,5].
		int factor = 0;
		for (int i = 0; i < arr.Length; ++i) {
			if (arr[i] != arg || factor == 1) {
				newArr[i - factor] = arr[i];
			} else {
				factor = 1;
			}
		}
		return newArr;
	}

	// Return index of first occurrence, -1 if not found
	public static int IndexOf(int[] arr, int arg) {
		int index = -1;
		// The loop condition stops the scan at the first match.
		for (int i = 0; i < arr.Length && index == -1; ++i) {
			if (arr[i] == arg) {
				index = i;
			}
		}
		return index;
	}

	// Determine if an array contains an item
	public static bool Contains(int[] arr, int arg) {
		return IndexOf(arr, arg) != -1;
	}
	
	// Perform an operation on every value of an array
	public static int[] MassOperation(int[] arr, string operation, int operand) {
		int arrLength = arr.Length;
		int[] newArr = new int[arrLength];
		for (int i = 0; i < arrLength; ++i) {
			// An unknown operator copies the value unchanged. A zero operand with "/" or "%"
			// throws DivideByZeroException.
			switch (operation) {
			case "+":
				newArr[i] = arr[i] + operand;
				break;
			case "*":
				newArr[i] = arr[i] * operand;
				break;
			case "/":
				newArr[i] = arr[i] / operand;
				break;
			case "%":
				newArr[i] = arr[i] % operand;
				break;
			default:
				newArr[i] = arr[i];
				break;
			}
		}

		return newArr;
	}

	// Merges two arrays, keeping both value, but not duplicating
	public static int[] Merge(int[] arr1, int[] arr2) {
		// When every element of arr2 is already in arr1, arr1 itself is returned.
		int[] output = arr1;
		foreach(int element in arr2) {
			if (!Contains(output, element)) {
				output = Add(output, element);
			}
		}
		return output;
	}

	public static bool HasIntersection(int[] arr1, int[] arr2) {
		return Intersection(arr1, arr2).Length > 0;
	}

	// Returns the intersection of two sets
	public static int[] Intersection(int[] arr1, int[] arr2) {
		int[] output = new int[0];
		if (arr1.Length != 0 && arr2.Length != 0) {
			// When the lengths are equal, arr2 is scanned. The output keeps the scanned array's
			// order, and its duplicates repeat: [1,2,2] with [2,3] gives [2,2].
			int[] larger = arr1.Length > arr2.Length ? arr1 : arr2;
			int[] smaller = arr1.Length > arr2.Length ? arr2 : arr1;
			foreach(int element in larger) {
				if (Contains(smaller, element)) {
					output = Add(output, element);
				}
			}
		}
		return output;
	}

	public static bool IsVariant(int[] arr1, int[] arr2) {
		// [1,2] and [2,1] are variants because the lengths match and all elements are shared.
		return arr1.Length == arr2.Length &&
			arr1.Length == Intersection(arr1, arr2).Length;
	}
}
