/*
 * Declares a native bridge for 3D touch: Cdecl callback delegate types for touch begin, move and
 * end, plus imports of Reg3DTouch and UnReg3DTouch from native libraries of the same names. The
 * static touchBegin field holds a delegate to an empty handler, and OnDisable calls UnReg3DTouch.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Policy;
using UnityEngine;

public class TouchInterface : MonoBehaviour
{

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void TouchBegin(int x, ref IntPtr y);
    private static TouchBegin touchBegin = MyTouchBegin;

    private static void MyTouchBegin(int x, ref IntPtr y)
    {
    }
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void TouchMove(int z);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void TouchEnd();


    [DllImport("Reg3DTouch", EntryPoint = "Reg3DTouch")]
    private static extern void Reg3DTouch(TouchBegin touchBegin, TouchMove touchMove, TouchEnd touchEnd);

    void OnEnable()
    {
    }

    void OnDisable()
    {
        UnReg3DTouch();
    }

    [DllImport("UnReg3DTouch", EntryPoint = "UnReg3DTouch")]
    private static extern void UnReg3DTouch();
}
