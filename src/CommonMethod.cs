/*
 * Formats durations as mm:ss.fff; only minutes, seconds and milliseconds are printed, so any hours
 * are dropped.
 */
using UnityEngine;

public class CommonMethod {
	
	public static string TimeSpanToFormatTime(System.TimeSpan ts){
		return string.Format("{0:00}:{1:00}.{2:000}", ts.Minutes, ts.Seconds, ts.Milliseconds);  
	}
	public static string SecondToFormatTime(int second){
		// The argument is read as milliseconds, so 61500 gives 01:01.500.
		System.TimeSpan ts =System.TimeSpan.FromMilliseconds(second);
		return string.Format("{0:00}:{1:00}.{2:000}", ts.Minutes, ts.Seconds, ts.Milliseconds);  
	}
	public static string SecondToFormatTime(double second){
		System.TimeSpan ts =System.TimeSpan.FromMilliseconds(second);
		return string.Format("{0:00}:{1:00}.{2:000}", ts.Minutes, ts.Seconds, ts.Milliseconds);  
	}
	
}
