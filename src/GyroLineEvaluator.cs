/*
 * Splits an ordered sequence of elements into runs of consecutive equal Type, so RED, RED, GREEN
 * becomes [[RED, RED], [GREEN]]. GyroManager feeds it elements sorted by ray distance and then
 * checks the run lengths.
 */
using UnityEngine;
using System.Collections.Generic;

public class GyroLineEvaluator {
	private List<List<GyroElement>> FullList = new List<List<GyroElement>>();
	
	public GyroLineEvaluator() {
		Reset();
	}

	private void Reset() {
		FullList = new List<List<GyroElement>>();
	}

	public void RegisterElement(GyroElement pElement) {
		if (FullList.Count == 0) {
			List<GyroElement> list = new List<GyroElement>();
			list.Add(pElement);
			FullList.Add(list);
		} else {
			List<GyroElement> lastList = FullList[FullList.Count - 1];
			if (lastList[lastList.Count - 1].Type == pElement.Type) {
				FullList[FullList.Count - 1].Add(pElement);
			} else {
				List<GyroElement> list = new List<GyroElement>();
				list.Add(pElement);
				FullList.Add(list);
			}
		}
	}

	public List<List<GyroElement>> GetResult() {
		// Returns the live list, not a copy.
		return FullList;
	}
}
