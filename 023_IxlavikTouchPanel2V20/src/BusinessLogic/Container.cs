/*
 * A visual element that groups child elements, limits how many may be added and writes itself to a
 * binary image. Adding or deleting a child runs inside an undo transaction. CreateImage writes a
 * header, the caption, the visibility flag, fixed size and position placeholders, then each child,
 * and finally patches the element size. LoadFromImage reads the same fields back and builds each
 * child from the kind given in that child's header.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Visual element which contains other visual elements.
	/// </summary>
	[Serializable]
	[LocalizedText("ElementClass_Container")]
	[UIImage(UIElementImageIndex.Container)]
	public class Container : VisualElement
	{
		public Container()
		{
		}

		#region VisualElement overrides

		/// <summary>
		/// Lists the child types this element offers. Each get returns a new array.
		/// </summary>
		public override Type[] PossibleChildTypes
		{
			get
			{
				return new Type[] { typeof(FunctionButton), typeof(BoolState), typeof(ValueState), typeof(ValueView),
									typeof(ThermostatControl), typeof(SwitchControl) };
			}
		}

		/// <summary>
		/// For this element, we check that only two elements are possible to add.
		/// </summary>
		public override int CanAddChildren(Type clType)
		{
			// A zero from the base means this type is not allowed, and zero is returned unchanged.
			int rc = base.CanAddChildren(clType);
			if (rc != 0)
			{
				// Otherwise the result becomes the number of free slots out of two. With one child
				// it is 1; with three children it is -1, which is clamped to 0.
				rc = 2 - Children.Count;
				if (rc < 0) rc = 0;
			}
			return rc;
		}

		public override void AddChild(Element child, int sdwIndex)
		{
			// The transaction is ended with true after a successful add. On an exception it is
			// ended with false, and the exception is then rethrown.
			ParentUndoUnit ctxt = StartUndoTransaction(false, null);
			try
			{
				base.AddChild(child, sdwIndex);
				EndUndoTransaction(ctxt, true);
			}
			catch (Exception)
			{
				EndUndoTransaction(ctxt, false);
				throw;
			}
		}

		public override void DeleteChild(Element child)
		{
			ParentUndoUnit ctxt = StartUndoTransaction(false, null);
			try
			{
				base.DeleteChild(child);
				EndUndoTransaction(ctxt, true);
			}
			catch (Exception)
			{
				EndUndoTransaction(ctxt, false);
				throw;
			}
		}


		#endregion

		#region Serialization

		public override void CreateImage(CreateImageContext ctxt)
		{
			// for communication of object indexes, we need InvalidateCommunicationObjectIndexes here
			InvalidateCommunicationObjectIndexes();
			// The returned offset is kept so that PatchElementSize can fill in the size once all
			// children are written.
			ushort CntOffset = ctxt.WriteElementHeader((int)0, ParamDesc.Container);
			ctxt.WriteElementData(Caption);
			ctxt.WriteElementData(Visible);
			// Four 0xFFFF words go in place of real size and position values.
			ctxt.WriteElementData((ushort)0xFFFF); // Size
			ctxt.WriteElementData((ushort)0xFFFF); // Size
			ctxt.WriteElementData((ushort)0xFFFF); // Position
			ctxt.WriteElementData((ushort)0xFFFF); // Position
			
			foreach (Element child in Children)
			{
				child.CreateImage(ctxt);
			}

			ctxt.PatchElementSize(CntOffset);
		}

		public override void LoadFromImage(LoadImageContext ctxt)
		{
			Caption = ctxt.ReadElementDataTextRef();
			Visible = ctxt.ReadElementDataBool();
			// Size and point are read and thrown away, which mirrors the placeholders that
			// CreateImage writes.
			ctxt.ReadElementDataSize();
			ctxt.ReadElementDataPoint();
			LoadImageContext NextElementContext;
			// Reading stops when ReadElementHeader returns null. Each child is read through its
			// own context.
			while ((NextElementContext = ctxt.ReadElementHeader()) != null)
			{
				Element NextElement = null;
				switch (NextElementContext.CurrentParamDesc)
				{
					case ParamDesc.Button:
						NextElement = Button.Create(NextElementContext);
						break;
					case ParamDesc.BoolState:
						NextElement = new BoolState();
						break;
					case ParamDesc.ValueState:
						NextElement = new ValueState();
						break;
					case ParamDesc.ValueView:
						NextElement = new ValueView();
						break;
					case ParamDesc.ValueSet:
						NextElement = new ValueSet();
						break;
					case ParamDesc.ThermostatControl:
						NextElement = new ThermostatControl();
						break;
					case ParamDesc.SwitchControl:
						NextElement = new SwitchControl();
						break;
					case ParamDesc.PictureBox:
						NextElement = new PictureBox();
						break;
					default:
						// An unknown kind is traced and skipped, and loading carries on with the
						// next header.
						Trace.WriteLine(string.Format("W#Container.LoadFromImage: ignoring unexpected child {0}", NextElementContext.CurrentParamDesc));
						break;
				}
				if (NextElement != null)
				{
					NextElement.LoadFromImage(NextElementContext);
					AddChild(NextElement);
				}
			}
		}

		#endregion

		#region Constructor for deserialization

		/// <summary>
		/// Deserialization constructor; it passes the data straight to the base.
		/// </summary>
		protected Container(SerializationInfo clInfo, StreamingContext clContext)
			: base(clInfo, clContext)
		{
		}

		#endregion
	}
}
