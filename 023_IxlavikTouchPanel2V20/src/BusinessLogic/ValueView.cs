using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;

// Global using directives
using u8 = System.Byte;
using u16 = System.UInt16;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    ///   Defines a ValueView control.
    /// </summary>
    [Serializable, LocalizedText( "ElementClass_ValueView" ), UIImage( UIElementImageIndex.ValueView )]
    public class ValueView : VisualElement
    {
        #region Fields

        /// <summary>
        ///   Encapsulates the private member variable <b>m_clPrefix</b>.
        /// </summary>
        private TextRef m_clPrefix;

        /// <summary>
        ///   Encapsulates the private member variable <b>m_clPostfix</b>.
        /// </summary>
        private TextRef m_clPostfix;
                
        /// <summary>
        ///   Encapsulates the private member variable <b>m_enDatapointType</b>.
        /// </summary>
        private DataPointTypeValueView m_enDatapointType;

        /// <summary>
        ///   Encapsulates the private member variable <b>m_stFormat</b>.
        /// </summary>
        private NumberFormat m_stFormat;

        /// <summary>
        ///   Encapsulates the private member variable <b>m_flFactor</b>.
        /// </summary>
        private float m_flFactor;

        /// <summary>
        ///   Encapsulates the private member variable <b>m_flOffset</b>.
        /// </summary>
        private float m_flOffset;

        /// <summary>
        ///   Encapsulates the private member variable <b>m_enViewFormat</b>.
        /// </summary>
        private ViewFormat m_enViewFormat;

        /// <summary>
        ///   Encapsulates the private member variable <b>m_boTouchUpdate</b>.
        /// </summary>
        private bool m_boTouchUpdate;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="ValueView"/> class.
        /// </summary>
        public ValueView()
        {
            // These defaults must match the DefaultValue attributes on the properties, and the
            // format values must also match ShouldSerializeFormat and ResetFormat. If they differ,
            // the property grid and serialization will treat the wrong values as defaults.
            m_enDatapointType = DataPointTypeValueView.DPT_9_xxx;

            // NumberFormat is a value type, so its fields are set in place on the field. Going
            // through the Format property would only change a returned copy.
            m_stFormat.ViewLeadingZeros = false;
            m_stFormat.DecimalPlaces = 1;
            m_stFormat.FieldWidth = 5;

            m_flFactor = 1.0f;
            m_flOffset = 0.0f;

            m_enViewFormat = ViewFormat.Percent;

            m_boTouchUpdate = true;
        }           

        /// <summary>
        ///   Initializes a new instance of the <see cref="ValueView"/> class from serialized data.
        /// </summary>
        /// <param name="clInfo">The serialization info.</param>
        /// <param name="clContext">The streaming context.</param>
        protected ValueView( SerializationInfo clInfo, StreamingContext clContext )
            : base( clInfo, clContext )
        {
        }
                
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the prefix.
        /// </summary>
        /// <value>The prefix.</value>
        [LocalizedText( "ElementValueView_Prefix", "1|PropCategory_Appearance" )]
        [DisplayOrder(200)]               
        public TextRef Prefix
        {
            get
            {
                return m_clPrefix;
            }
            set
            {
                if( value != m_clPrefix )
                {
                    TextRef clOldValue = m_clPrefix;
                    m_clPrefix = value;
                    PropertyChanged( "Prefix", clOldValue, m_clPrefix );
                }
            }
        }

        /// <summary>
        /// Gets or sets the postfix.
        /// </summary>
        /// <value>The postfix.</value>
        [LocalizedText( "ElementValueView_Postfix", "1|PropCategory_Appearance" )]
        [DisplayOrder( 210 )]                
        public TextRef Postfix
        {
            get
            {
                return m_clPostfix;
            }
            set
            {
                if( value != m_clPostfix )
                {
                    TextRef clOldValue = m_clPostfix;
                    m_clPostfix = value;
                    PropertyChanged( "Postfix", clOldValue, m_clPostfix );
                }
            }
        }              

        /// <summary>
        /// Gets or sets the type of the datapoint.
        /// </summary>
        /// <value>The type of the datapoint.</value>
        [LocalizedText( "ElementValueView_DatapointType", "2|PropCategory_Function" )]
        [AffectsPropertyVisibility]
        [AffectsCommunicationObjectVisibility]
        [DefaultValue( DataPointTypeValueView.DPT_9_xxx )]
        [DisplayOrder(300)]
        public DataPointTypeValueView DatapointType
        {
            get
            {
                return m_enDatapointType;
            }
            set
            {
                if( value != m_enDatapointType )
                {
                    // The undo transaction groups the change and its follow-up notifications, so a
                    // single undo reverts them together. On any exception it is closed as failed
                    // and the exception is rethrown.
                    ParentUndoUnit clUndoUnit = StartUndoTransaction( false, null );
                    try
                    {
                        // This runs before any state changes, so if the user refuses to lose
                        // associations, the type stays as it was and the undo transaction is
                        // rolled back.
                        CheckOkToDeleteAssociations( "DatapointType", value );

                        DataPointTypeValueView enOldValue = m_enDatapointType;
                        m_enDatapointType = value;
                        PropertyChanged( "DatapointType", enOldValue, m_enDatapointType );

                        // The datapoint type decides which of Format, ViewFormat, Factor and
                        // Offset are shown and which communication object is visible, so both
                        // visibility sets are refreshed.
                        PropertyVisibilityChanged();
                        CommunicationObjectVisibilityChanged();
                        DatapointTypeChanged();
                        EndUndoTransaction( clUndoUnit, true );
                    }
                    catch( Exception )
                    {
                        EndUndoTransaction( clUndoUnit, false );
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Format.
        /// </summary>
        /// <value>The Format.</value>
        [DisplayOrder( 310 )]               
        [LocalizedText( ">ElementValueView_Format", "2|PropCategory_Function" )]
        public NumberFormat Format
        {
            get
            {
                return m_stFormat;
            }
            set
            {
                // For a struct, Object.Equals compares field values unless NumberFormat overrides
                // Equals, so assigning an identical format does nothing.
                if ( !Object.Equals( value, m_stFormat ) )
                {
                    ParentUndoUnit clUndoUnit = StartUndoTransaction( false, null );
                    try
                    {
                        NumberFormat stOldValue = m_stFormat;
                        m_stFormat = value;
                        PropertyChanged( "Format", stOldValue, m_stFormat );

                        FormatChanged();
                        EndUndoTransaction( clUndoUnit, true );
                    }
                    catch ( Exception )
                    {
                        EndUndoTransaction( clUndoUnit, false );
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the factor.
        /// </summary>
        /// <value>The factor.</value>
        [LocalizedText( ">ElementValueView_Factor", "2|PropCategory_Function" )]
        [DisplayOrder( 320 )]       
        [DefaultValue( 1.0f )]
        public float Factor
        {
            get
            {
                return m_flFactor;
            }
            set
            {
                // Under !=, NaN never equals itself, so assigning NaN raises PropertyChanged every
                // time, even when NaN is already stored.
                if ( value != m_flFactor )
                {
                    float flOldValue = m_flFactor;
                    m_flFactor = value;
                    PropertyChanged( "Factor", flOldValue, m_flFactor );
                }
            }
        }

        /// <summary>
        /// Gets or sets the Offset.
        /// </summary>
        /// <value>The Offset.</value>
        [DisplayOrder(330)]               
        [DefaultValue( 0.0f )]
        [LocalizedText( ">ElementValueView_Offset", "2|PropCategory_Function" )]
        public float Offset
        {
            get
            {
                return m_flOffset;
            }
            set
            {
                if ( value != m_flOffset )
                {
                    float flOldValue = m_flOffset;
                    m_flOffset = value;
                    PropertyChanged( "Offset", flOldValue, m_flOffset );
                }
            }
        }

        /// <summary>
        /// Gets or sets the view format.
        /// </summary>
        /// <value>The view format.</value>
        [DefaultValue( ViewFormat.Percent )]  
        [LocalizedText( "ElementValueView_ViewFormat", "2|PropCategory_Function" )]
        [DisplayOrder(310)]
        public ViewFormat ViewFormat
        {
            get
            {
                return m_enViewFormat;
            }
            set
            {
                if ( value != m_enViewFormat )
                {
                    ParentUndoUnit clUndoUnit = StartUndoTransaction( false, null );
                    try
                    {
                        ViewFormat enOldValue = m_enViewFormat;
                        m_enViewFormat = value;
                        PropertyChanged( "ViewFormat", enOldValue, m_enViewFormat );

                        // A view format change calls the same hook as a datapoint type change, so
                        // overrides of DatapointTypeChanged react to either.
                        DatapointTypeChanged();
                        EndUndoTransaction( clUndoUnit, true );
                    }
                    catch ( Exception )
                    {
                        EndUndoTransaction( clUndoUnit, false );
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the touch update.
        /// </summary>
        /// <value>The value of the touch update.</value>
        [DefaultValue( true )]
        [DisplayOrder( 400 )]
        [LocalizedText( "ElementValueView_TouchUpdate", "2|PropCategory_Function" )]
        public bool TouchUpdate
        {
            get { return m_boTouchUpdate; }
            set
            {
                if ( value != m_boTouchUpdate )
                {
                    bool boOldValue = m_boTouchUpdate;
                    m_boTouchUpdate = value;
                    PropertyChanged( "TouchUpdate", boOldValue, m_boTouchUpdate );
                }
            }
        }

        #endregion Properties

        #region Implements VisualElement

        /// <summary>
        /// Creates the list of external communication objects.
        /// </summary>
        protected override void CreateExternalCommunicationObjects()
        {
            // There is one object per datapoint type. IsCommunicationObjectVisible shows only the
            // one matching DatapointType, matched by these name strings, so a renamed object there
            // must be renamed here too.
            m_aclExternalCommunicationObjects = new CommunicationObject[]
                {                                                                                 
                    new CommunicationObject( this, "Status510", false, 5, 10,
                        "WTU" ),                    
                    new CommunicationObject( this, "Status6", false, 6, 1,
                        "WTU" ),
                    new CommunicationObject( this, "Status7", false, 7, 1,
                        "WTU" ),
                    new CommunicationObject( this, "Status8", false, 8, 1,
                        "WTU" ),
                    new CommunicationObject( this, "Status12", false, 12, 1,
                        "WTU" ),
                    new CommunicationObject( this, "Status13", false, 13, 1,
                        "WTU" ),
                    new CommunicationObject( this, "Status9", false, 9, -1,
                        "WTU" ),
                    new CommunicationObject( this, "Status14", false, 14, -1,
                        "WTU" ),
                    new CommunicationObject( this, "Status5", false, 5, -1,
                        "WTU" )
                };
        }

        /// <summary>
        ///   Gets a value indicating whether the specified <paramref name="prop"/> is visible.
        /// </summary>
        /// <param name="prop">The property to test.</param>
        /// <returns>
        ///   True if the specified property is visible; false otherwise.
        /// </returns>
        protected override bool IsPropertyVisible( PropertyDescriptor prop )
        {
            if ( !base.IsPropertyVisible( prop ) )
                return false;

            // DPT_5_00x uses ViewFormat and hides Format, Factor and Offset. Every other type does
            // the reverse.
            if ( prop.Name == "Format" )
                return DatapointType != DataPointTypeValueView.DPT_5_00x;

            if ( prop.Name == "ViewFormat" )
                return DatapointType == DataPointTypeValueView.DPT_5_00x;

            if ( prop.Name == "Factor" || prop.Name == "Offset" )
            {
                if ( DatapointType == DataPointTypeValueView.DPT_5_00x )
                    return false;
            }

            return true;
        }

        /// <summary>
        ///   Gets a value indicating whether the specified <paramref name="co"/> is visible.
        /// </summary>
        /// <param name="co">The communication object to test.</param>
        /// <returns>
        ///   True if the specified communication object is visible; false otherwise.
        /// </returns>
        protected override bool IsCommunicationObjectVisible( CommunicationObject co )
        {
            // At most one of these nine objects is visible for a given datapoint type. Any object
            // not named here is always visible.
            if ( co.Name == "Status510" )
                return DatapointType == DataPointTypeValueView.DPT_5_010;

            if ( co.Name == "Status6" )
                return DatapointType == DataPointTypeValueView.DPT_6_010;
            
            if ( co.Name == "Status7" )
                return DatapointType == DataPointTypeValueView.DPT_7_001;

            if ( co.Name == "Status8" )
                return DatapointType == DataPointTypeValueView.DPT_8_001;

            if ( co.Name == "Status12" )
                return DatapointType == DataPointTypeValueView.DPT_12_001;

            if ( co.Name == "Status13" )
                return DatapointType == DataPointTypeValueView.DPT_13_001;

            if ( co.Name == "Status9" )
                return DatapointType == DataPointTypeValueView.DPT_9_xxx;

            if ( co.Name == "Status14" )
                return DatapointType == DataPointTypeValueView.DPT_14_xxx;

            if ( co.Name == "Status5" )
                return DatapointType == DataPointTypeValueView.DPT_5_00x;

            return true;
        }
        #endregion Implements VisualElement

        #region Methods

        /// <summary>
        ///   Called when an action is requested against this element that may result in the deletion of associations
        ///   due to the definition of a property change.  The action can occur against other elements
        ///   that will result in association deletions.  In this case, this element's OkToDelete... is also called.
        /// </summary>
        /// <param name="strProperty">
        ///   The name of the property that has changed or null when the caller does not want to test for a property
        ///   change.
        /// </param>
        /// <param name="value">The proposed value of the property.</param>
        private void CheckOkToDeleteAssociations( string strProperty, object value )
        {
            // Only objects bound to at least one group address can lose associations. When none
            // are collected, no confirmation is requested.
            ArrayList clCheckObjects = new ArrayList();

            foreach( CommunicationObject clObject in CommunicationObjects )
                if( clObject.GroupAddresses.Length > 0 )
                    if( strProperty == "DatapointType" )
                        clCheckObjects.Add( clObject );

            // A refusal throws OperationAbortedException. The calling setter catches it, rolls
            // back its undo transaction and rethrows it.
            if( clCheckObjects.Count > 0 && !OkToDeleteAssociations( this, strProperty,
                (CommunicationObject[])clCheckObjects.ToArray( typeof( CommunicationObject ) ) ) )
                throw new OperationAbortedException();
        }

        /// <summary>
        /// Removes the specfied <see cref="DataPointTypeValueView.DPT_5_00x"/> value in all cases
        /// and adds it in the front of the enum value list in some cases.
        /// </summary>
        /// <param name="clEnumType">Type of the enum to get the values from.</param>
        /// <param name="clValues">Enum value list to check and filter.</param>
        /// <returns>
        /// Filtered enum value list.
        /// </returns>
        public override TypeConverter.StandardValuesCollection FilterEnumValues(Type clEnumType, TypeConverter.StandardValuesCollection clValues)
        {
            // Enum types other than DataPointTypeValueView pass through unchanged.
            TypeConverter.StandardValuesCollection clFilteredStandardValues = clValues;

            if (clEnumType == typeof(DataPointTypeValueView))
            {   
                // Remove followed by Insert moves DPT_5_00x to the front of the list.
                // ArrayList.Remove ignores a missing value, so DPT_5_00x is added at the front
                // even if clValues lacked it.
                ArrayList alTmp = new ArrayList(clFilteredStandardValues);
                alTmp.Remove(DataPointTypeValueView.DPT_5_00x);
                alTmp.Insert(0, DataPointTypeValueView.DPT_5_00x);
                clFilteredStandardValues = new TypeConverter.StandardValuesCollection(alTmp);           
            }

            return clFilteredStandardValues;
        }

        /// <summary>
        ///   Called when the data point type has changed.
        /// </summary>
        protected virtual void DatapointTypeChanged()
        {
        }

        /// <summary>
        ///   Called when the format field has changed.
        /// </summary>
        protected virtual void FormatChanged()
        {
        }

        #endregion Methods

        #region Implements VisualElement

        /// <summary>
        /// Creates the image.
        /// </summary>
        /// <param name="ctxt">Encapsulates information required for creating the image.</param>
        public override void CreateImage( CreateImageContext ctxt )
        {
            // The field order below is the image layout. LoadFromImage must read the fields back
            // in exactly this order and with the same types.
            InvalidateCommunicationObjectIndexes();

            // Write the element header
            ushort wLengthsPos = ctxt.WriteElementHeader( 0, ParamDesc.ValueView );

            // Write the caption of the element.
            ctxt.WriteElementData( Caption );

            // Write whether or not the element is visible
            ctxt.WriteElementData( Visible );

            // Write the width and height of the element.
            ctxt.WriteElementData( (u16)0xFFFF );
            // Both size words are 0xFFFF whatever the element's size. LoadFromImage reads them as
            // one size and discards it.
            ctxt.WriteElementData( (u16)0xFFFF );

            // Write the location of the element.
            ctxt.WriteElementData( (u16)0xFFFF );
            // The location is also written as two 0xFFFF words, read back as one point and
            // discarded.
            ctxt.WriteElementData( (u16)0xFFFF );

            // Write prefix & postfix text reference
            ctxt.WriteElementData(Prefix);
            // The datapoint type and view format that follow are stored as single bytes, so their
            // enum values must fit in 0..255.
            ctxt.WriteElementData(Postfix);

            // Write datapoint type of value view
            ctxt.WriteElementData((u8)DatapointType);

            // Write number format 
            ctxt.WriteElementData(Format, true);

            // Write Factor
            ctxt.WriteElementData(Factor);

            // Write the Offset
            ctxt.WriteElementData(Offset);

            // Write the ViewFormat
            ctxt.WriteElementData((u8)ViewFormat);

            // Write the UpdateOnTouch field
            ctxt.WriteElementData(TouchUpdate);

            // Write the positions and number of the external communication objects.
            u16 wExtCommunicationObjectsPos, wNumExtCommunicationObjects;
            // Only the visible communication objects are written, which means only the one
            // matching the current DatapointType. Their position and count are stored as the last
            // two words before the size is patched.
            ctxt.CreateCommunicationObjects( VisibleCommunicationObjects, out wExtCommunicationObjectsPos,
                out wNumExtCommunicationObjects );
            ctxt.WriteElementData( wExtCommunicationObjectsPos );
            ctxt.WriteElementData( wNumExtCommunicationObjects );

            // Patch the sizes
            ctxt.PatchElementSize( wLengthsPos );
        }

        /// <summary>
        /// Loads this element from the image.
        /// </summary>
        /// <param name="ctxt">Encapsulates information necessary to de-serialize this object.</param>
        public override void LoadFromImage( LoadImageContext ctxt )
        {
            // Reading goes through the property setters, so loading raises change notifications
            // and opens undo transactions just as editing does.
            Caption = ctxt.ReadElementDataTextRef();

            Visible = ctxt.ReadElementDataBool();

            ctxt.ReadElementDataSize();

            // The size and point are read only to advance past the four 0xFFFF words.
            ctxt.ReadElementDataPoint();
                 
            // Read prefix & postfix
            Prefix = ctxt.ReadElementDataTextRef();
            Postfix = ctxt.ReadElementDataTextRef();

            // Read datapoint type of value view
            DatapointType = (DataPointTypeValueView)ctxt.ReadElementDataByte();

            // Read number format
            Format = ctxt.ReadElementDataNumberFormat(true);

            // Read factor
            Factor = ctxt.ReadElementDataFloat();

            // Read offset
            Offset = ctxt.ReadElementDataFloat();
                       
            // Read the ViewFormat
            ViewFormat = (ViewFormat)ctxt.ReadElementDataByte();

            // Read the UpdateOnTouch field
            TouchUpdate = ctxt.ReadElementDataBool();

            // Read the positions and number of the external communication objects.
            u16 wExtCommunicationObjectsPos = ctxt.ReadElementDataWord();
            u16 wNumExtCommunicationObjects = ctxt.ReadElementDataWord();
            // DatapointType has already been read at this point, so VisibleCommunicationObjects
            // yields the same single object that CreateImage wrote.
            ctxt.ReadCommunicationObjects( VisibleCommunicationObjects, wExtCommunicationObjectsPos,
                wNumExtCommunicationObjects );
        }

        #endregion Implements VisualElement
        #region Serialization

        /// <summary>
        ///   Indicates whether the format property should be serialized.
        /// </summary>
        /// <returns>
        ///   True if the property Format should be serialized; false otherwise.
        /// </returns>
        private bool ShouldSerializeFormat()
        {
            // Format is not serialized when it equals the constructor defaults: no leading zeros,
            // one decimal place, field width 5. This check must stay in step with the constructor
            // and ResetFormat.
            bool boResult = true;

            if ( Format.ViewLeadingZeros == false &&
                Format.DecimalPlaces == 1 && Format.FieldWidth == 5 )
                boResult = false;

            return boResult;
        }

        /// <summary>
        ///   Resets the format property to its default value.
        /// </summary>
        private void ResetFormat()
        {
            // This must produce the same values the constructor sets, so that
            // ShouldSerializeFormat returns false after a reset.
            Format = new NumberFormat( false, 1, 5 );
        }

        #endregion
    }
}
