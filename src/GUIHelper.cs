/*
 * Wraps Unity's immediate-mode GUI calls into helpers that must run inside OnGUI: corner-anchored
 * areas, a hidden double-tap trigger for a debug panel, collapsible sections, tabs, a rule line
 * and a dark box. The layout helpers open their groups, run the caller's callback to draw content,
 * then close every group they opened, even when the callback draws nothing. Styles are built on
 * first use and cached in static fields shared by all callers.
 */
using System;
using UnityEngine;

public static class GUIHelper
{
    public static void LayoutTopLeft(float paddingTop, float paddingLeft, Action callback)
    {
        // The area starts at the padding offset, and the FlexibleSpace after the column pushes the
        // content against the left edge.
        GUILayout.BeginArea(new Rect(paddingLeft, paddingTop, Screen.width, Screen.height));
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        {
            callback();
        }
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    public static void LayoutTopLeft(Action callback)
    {
        LayoutTopLeft(10, 10, callback);
    }

    public static void LayoutTopRight(float paddingTop, float paddingRight, Action callback)
    {
        // The area starts at x 0, so the FlexibleSpace before the column pushes it right, and the
        // Space after it leaves paddingRight pixels to the screen edge.
        GUILayout.BeginArea(new Rect(0, paddingTop, Screen.width, Screen.height));
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();
        {
            callback();
        }
        GUILayout.EndVertical();
        GUILayout.Space(paddingRight);
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    public static void LayoutTopRight(Action callback)
    {
        LayoutTopRight(10, 10, callback);
    }

    public static void LayoutHorizontal(Action callback)
    {
        GUILayout.BeginHorizontal();
        {
            callback();
            GUILayout.FlexibleSpace();
        }
        GUILayout.EndHorizontal();
    }

    public static void LayoutVertical(Action callback)
    {
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        {
            callback();
            GUILayout.FlexibleSpace();
        }
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Time of the last unpaired tap for the overloads without a lastTime argument, so they all
    /// share one double-tap timer.
    /// </summary>
    private static double _lastTime = 0;

    public static void ToggleDebug(ref bool show, Action callback)
    {
        ToggleDebug(new Rect(0, 0, 200, 200), ref _lastTime, ref show, callback);
    }

    public static void ToggleDebug(Rect rect, ref bool show, Action callback)
    {
        ToggleDebug(rect, ref _lastTime, ref show, callback);
    }

    public static void ToggleDebug(Rect rect, ref double lastTime, ref bool show, Action callback)
    {
        if (!show)
        {
            // An invisible button over rect, drawn only while hidden. Two taps within 0.35 seconds
            // flip show: taps at 10.0 and 10.2 seconds of the day open the panel, while 10.0 then
            // 10.5 only records 10.5. Closing is left to whoever else sets show.
            if (GUI.Button(rect, string.Empty, GUIStyle.none))
            {
                var time = DateTime.Now.TimeOfDay.TotalSeconds;
                if (time - lastTime < 0.35)
                {
                    // Resetting to 0 makes the next tap start a new pair instead of counting as a
                    // second one.
                    lastTime = 0;
                    show = !show;
                }
                else
                {
                    lastTime = time;
                }
            }
        }

        if (show)
        {
            callback();
        }
    }

    public static void Toggle(string label, bool value, Action<bool> changedCallback)
    {
        // GUILayout.Toggle returns the new state, so the callback fires only on the frame the user
        // flips it.
        var changed = GUILayout.Toggle(value, label);
        if (changed != value)
        {
            changedCallback(changed);
        }
    }

    private static readonly GUILayoutOption ToggleWidth = GUILayout.Width(32);
    private static readonly GUILayoutOption ToggleHeight = GUILayout.Height(32);

    public static void Toggle(string label, ref bool isShow, Action callback)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        if (GUILayout.Button(isShow ? "^" : "v", ToggleWidth, ToggleHeight))
        {
            isShow = !isShow;
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        if (isShow)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Space(20);
            GUILayout.BeginVertical();
            callback();
            GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }
    }

    private static GUIStyle _line = null;

    public static void Line()
    {
        // Built on first call from the skin's box style. A 1-pixel border, margin and padding with
        // height 1 make a thin full-width rule.
        if (_line == null)
        {
            _line = new GUIStyle("box");
            _line.border.bottom = _line.border.top = 1;
            _line.margin.bottom = _line.margin.top = 1;
            _line.padding.bottom = _line.padding.top = 1;
        }
        GUILayout.Box(GUIContent.none, _line, GUILayout.ExpandWidth(true), GUILayout.Height(1));
    }

    private static GUIStyle _boxStyle;

    public static void Box(Rect rect)
    {
        if (_boxStyle == null)
        {
            _boxStyle = new GUIStyle(GUI.skin.box);
            _boxStyle.normal.background = Helper.CreateTexture(1, 1, new Color(0.1f, 0.1f, 0.1f, 0.9f));
        }
        GUI.Box(rect, string.Empty, _boxStyle);
    }

    private static readonly GUILayoutOption TabWidth = GUILayout.MinWidth(300);
    private static GUIStyle _selectedTabStyle;

    public static void Tab(string text, int tab, ref int value)
    {
        if (_selectedTabStyle == null)
        {
            _selectedTabStyle = new GUIStyle(GUI.skin.button);
            _selectedTabStyle.normal.textColor = Color.yellow;
        }

        // The selected tab is a label in a yellow-text button style, so it looks like a button but
        // can't be clicked; the other tabs are buttons that set value to their own index.
        if (value == tab)
        {
            GUILayout.Label(text, _selectedTabStyle, TabWidth);
        }
        else if (GUILayout.Button(text, TabWidth))
        {
            value = tab;
        }
    }
}
