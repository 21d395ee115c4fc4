// Stand-in for RhinoCommon (Rhino is a CAD host these machines lack): command line, dialogs, picking, commands and display.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino
{
    public static class RhinoApp
    {
        /// <summary>Rhino's command line is the console here.</summary>
        public static void WriteLine(string message) => Console.WriteLine(message);

        /// <summary>Calls each handler; like Rhino, an exception in a handler is reported and does not stop the others.</summary>
        internal static void Raise<T>(EventHandler<T> handler, object sender, T args)
        {
            if (handler == null) return;
            foreach (EventHandler<T> h in handler.GetInvocationList())
            {
                try { h(sender, args); }
                catch (Exception e) { WriteLine("Exception in event handler: " + e); }
            }
        }
    }
}

namespace Rhino.UI
{
    public enum ShowMessageButton { OK, OKCancel, AbortRetryIgnore, YesNoCancel, YesNo, RetryCancel }
    public enum ShowMessageIcon { None, Error, Hand, Stop, Question, Exclamation, Warning, Information, Asterisk }
    public enum ShowMessageResult { None, OK, Cancel, Abort, Retry, Ignore, Yes, No }

    /// <summary>Messages go to the console; answers are read from Console.In (end of input is No / cancel).</summary>
    public static class Dialogs
    {
        public static ShowMessageResult ShowMessage(string message, string title)
            => ShowMessage(message, title, ShowMessageButton.OK, ShowMessageIcon.None);

        /// <summary>Yes/No questions take "y" or "yes" (any case) as Yes and anything else as No.</summary>
        public static ShowMessageResult ShowMessage(string message, string title, ShowMessageButton buttons, ShowMessageIcon icon)
        {
            Console.WriteLine($"[{title}] {message}");
            if (buttons != ShowMessageButton.YesNo && buttons != ShowMessageButton.YesNoCancel) return ShowMessageResult.OK;
            Console.WriteLine("(y/n)?");
            var answer = Console.In.ReadLine()?.Trim().ToLowerInvariant();
            return answer == "y" || answer == "yes" ? ShowMessageResult.Yes : ShowMessageResult.No;
        }

        /// <summary>Reads one line as the text; false (text null) at end of input.</summary>
        public static bool ShowEditBox(string title, string message, string defaultText, bool multiline, out string text)
        {
            Console.WriteLine($"[{title}] {message}");
            text = Console.In.ReadLine();
            return text != null;
        }
    }

    public static class RhinoEtoApp
    {
        private static Eto.Forms.Window mainWindow;

        /// <summary>Rhino's main window as an Eto window (the Eto platform is brought up first).</summary>
        public static Eto.Forms.Window MainWindow
        {
            get
            {
                EtoStandInPlatform.Start();
                return mainWindow ?? (mainWindow = new Eto.Forms.Form { Title = "Rhino" });
            }
        }
    }
}

namespace Rhino.Commands
{
    public enum Result { Success, Cancel, Nothing, Failure, UnknownCommand, CancelModelessDialog, ExitRhino }

    public abstract class Command
    {
        public static event EventHandler<UndoRedoEventArgs> UndoRedo;
        internal static void RaiseUndoRedo(UndoRedoEventArgs e) => RhinoApp.Raise(UndoRedo, null, e);
    }

    public class UndoRedoEventArgs : EventArgs
    {
        internal UndoRedoEventArgs(bool endRecording, bool endRedo) { IsEndRecording = endRecording; IsEndRedo = endRedo; }
        public bool IsEndRecording { get; }
        public bool IsEndRedo { get; }
    }
}

namespace Rhino.Input.Custom
{
    /// <summary>Picking takes the active document's selected objects of the asked types.</summary>
    internal static class Picker
    {
        public static ObjRef[] Selected(ObjectType filter)
            => RhinoDoc.ActiveDoc?.Objects.GetSelectedObjects(false, false)
                   .Where(o => (o.ObjectType & filter) != 0)
                   .Select(o => new ObjRef(o)).ToArray()
               ?? new ObjRef[0];
    }
}

namespace Rhino.Input
{
    public static class RhinoGet
    {
        /// <summary>The first selected object of the type; Cancel (and null) when there is none.</summary>
        public static Result GetOneObject(string prompt, bool acceptNothing, ObjectType filter, out ObjRef rhObject)
        {
            rhObject = Custom.Picker.Selected(filter).FirstOrDefault();
            return rhObject == null ? Result.Cancel : Result.Success;
        }

        /// <summary>Every selected object of the type; Cancel (and null) when there is none.</summary>
        public static Result GetMultipleObjects(string prompt, bool acceptNothing, ObjectType filter, out ObjRef[] rhObjects)
        {
            var picked = Custom.Picker.Selected(filter);
            rhObjects = picked.Length == 0 ? null : picked;
            return rhObjects == null ? Result.Cancel : Result.Success;
        }
    }
}

namespace Rhino.Display
{
    public enum PointStyle { Simple, ControlPoint, ActivePoint, X }

    /// <summary>Nothing is shown on these machines: the pipeline keeps what it was asked to draw, in order.</summary>
    public class DisplayPipeline
    {
        public List<object> Drawn { get; } = new List<object>();

        public void DrawCurve(Curve curve, Color color) => DrawCurve(curve, color, 1);
        public void DrawCurve(Curve curve, Color color, int thickness) => Drawn.Add(curve);
        public void DrawPoints(IEnumerable<Point3d> points, PointStyle style, int radius, Color color) => Drawn.AddRange(points.Cast<object>());
        public void DrawPoints(IEnumerable<Point3d> points, PointStyle style, float radius, Color color) => Drawn.AddRange(points.Cast<object>());
    }
}
