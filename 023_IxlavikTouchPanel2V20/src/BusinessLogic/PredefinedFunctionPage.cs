/*
 * Base for the predefined function pages (Thermostat, PresenceSimulation, Timer, AlarmModule),
 * chosen by a tag peeked from the image. These pages start without an ID, so Page.PostElementAdded
 * assigns one. They hide Visible, have no caption by default and allow no children unless a
 * subclass overrides that.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic {
  [Serializable]
  public abstract class PredefinedFunctionPage : Page {
    protected PredefinedFunctionPage () : base (null) {
    }

    public static PredefinedFunctionPage CreateFromImageContext (LoadImageContext ctxt) {
      // Peeks the byte 13 bytes ahead, then moves back 14, so the context ends where it started
      // and the chosen page reads its element from the beginning; an unknown tag returns null.
      ctxt.Skip (13);
      ParamDesc enParamDesc = (ParamDesc)ctxt.ReadElementDataByte ();
      ctxt.Skip (-14);
      switch (enParamDesc) {
      case ParamDesc.Thermostat:
        return new Thermostat ();
      case ParamDesc.PresenceSimulationGeneral:
        return new PresenceSimulation ();
      case ParamDesc.TimerGeneral:
        return new Timer ();
      case ParamDesc.AlarmGeneral:
        return new AlarmModule ();
      default:
        return null;
      }
    }

    public override Type[] PossibleChildTypes {
      get { return Type.EmptyTypes; }
    }

    protected override bool IsPropertyVisible (System.ComponentModel.PropertyDescriptor prop) {
      if (!base.IsPropertyVisible (prop)) {
        return false;
      }
      if (prop.Name == "Visible") {
        return false;
      }
      return true;
    }

    public override void InitializeCaption () {
    }

    public override ParamDesc ParamDesc {
      get { return ParamDesc.PageFunctionPredefined; }
    }

    protected PredefinedFunctionPage (SerializationInfo clInfo, StreamingContext clContext) : base (clInfo, clContext) {
    }
  }
}
