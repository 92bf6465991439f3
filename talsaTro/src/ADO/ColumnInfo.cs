/*
 * Copies values between DataRow columns and the public fields of a subclass, using the
 * ColumnAttributes placed on those fields. GetFields builds a table that pairs each public field
 * of a type with its ColumnAttributes array. SetFields and SaveFields both read that table for
 * this.GetType(): SetFields copies row values into the fields, and SaveFields copies the fields
 * back into the row. SetField sets a single field by its field name, choosing a cast from the
 * field's type. Each method logs any exception and rethrows it wrapped in
 * AllatorApplicationException.
 */
using System;
using System.Data;
using System.Reflection;

namespace talsaTro.ADO
{
    /// <summary>
    /// Helper for loading and populating managed classes.
    /// </summary>
    public class ColumnInfo
    {
        /// <summary>
        /// Gets fields from object
        /// </summary>
        /// <param name="t">Type</param>
        /// <returns>object</returns>
        public object[,] GetFields(Type t)
        {
            // GetFields() with no binding flags returns only public fields. Fields without
            // ColumnAttributes still get a row in the table, holding an empty attribute array.
            FieldInfo[] fldInfo = t.GetFields();
            FieldInfo f;
            Attribute[] arrColumnAttributes;
            // Row i holds the FieldInfo in slot 0 and its Attribute[] in slot 1. A type with no
            // public fields yields a table with zero rows.
            object[,] arrFieldTable = new object[fldInfo.Length, 2];
            try
            {
                for (int i = 0; i < fldInfo.Length; i++)
                {
                    f = fldInfo[i];
                    arrColumnAttributes = Attribute.GetCustomAttributes(f, typeof(talsaTro.ADO.ColumnAttributes), false);

                    arrFieldTable[i, 0] = f;
                    arrFieldTable[i, 1] = arrColumnAttributes;
                }
            }
            catch (Exception ex)
            {
                Logging.LogExceptionEx(ex);
                throw new talsaTro.ErrorHandling.AllatorApplicationException(ex);
            }
            return arrFieldTable;
        }
        /// <summary>
        /// Sets fields
        /// </summary>
        /// <param name="oRow"></param>
        public void SetFields(System.Data.DataRow oRow)
        {
            FieldInfo f;
            Attribute[] arrColumnAttributes;
            object[,] arrFieldTable = GetFields(this.GetType());
            try
            {
                // GetUpperBound(0) is the row count minus one, so every field is visited. With
                // zero rows it is -1 and the loop body never runs.
                for (int i = 0; i <= arrFieldTable.GetUpperBound(0); i++)
                {
                    f = (FieldInfo)arrFieldTable[i, 0];
                    arrColumnAttributes = (Attribute[])arrFieldTable[i, 1];
                    // AllowMultiple lets one field map to several columns, so each one is tried in
                    // turn. A later column that is present overwrites the value set from an
                    // earlier one.
                    foreach (Attribute att in arrColumnAttributes)
                    {
                        ColumnAttributes columnAttribute = (ColumnAttributes)att;
                        // Columns missing from the row's table are skipped, and the field keeps
                        // its current value.
                        if (oRow.Table.Columns.Contains(columnAttribute.ColumnName))
                        {
                            object oData = oRow[columnAttribute.ColumnName];
                            if (oData != System.DBNull.Value)
                            {
                                // The stored value is not converted, so a column type that differs
                                // from the field type makes SetValue throw, and the catch wraps
                                // that exception.
                                f.SetValue(this, oData);
                            }
                            else// correctly load NULL data
                            {
                                // IsAssignableFrom asks whether an Int32 fits the field, so an
                                // object-typed field also matches here and receives 0. A field
                                // whose type matches none of these branches keeps its current
                                // value.
                                if (f.FieldType.IsAssignableFrom(typeof(Int32)))
                                {
                                    f.SetValue(this, 0);
                                }
                                else if (f.FieldType.IsAssignableFrom(typeof(Boolean)))
                                {
                                    f.SetValue(this, false);
                                }
                                else if (f.FieldType.IsAssignableFrom(typeof(String)))
                                {
                                    f.SetValue(this, "");
                                }
                                else if (f.FieldType.IsAssignableFrom(typeof(Int64)))
                                {
                                    f.SetValue(this, default(Int64));
                                }
                                else if (f.FieldType.IsAssignableFrom(typeof(Decimal)))
                                {
                                    f.SetValue(this, default(Decimal));
                                }
                                else if (f.FieldType.IsAssignableFrom(typeof(Double)))
                                {
                                    f.SetValue(this, default(Double));
                                }
                                else if (f.FieldType.IsAssignableFrom(typeof(DateTime)))
                                {
                                    f.SetValue(this, default(DateTime));
                                }
                                // Once a column holds null, the remaining column attributes on
                                // this field are not tried.
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogExceptionEx(ex);
                throw new talsaTro.ErrorHandling.AllatorApplicationException(ex);
            }
        }
        /// <summary>
        /// Sets field
        /// </summary>
        /// <param name="strColumnName"></param>
        /// <param name="value"></param>
        public void SetField(string strColumnName, object value)
        {
            try
            {
                // The lookup uses the field name, not the ColumnAttributes column name, and finds
                // only public fields. A missing field raises NullReferenceException, which is then
                // wrapped.
                FieldInfo f = this.GetType().GetField(strColumnName);
                if (f == null) throw new NullReferenceException();

                // Equals requires an exact type match. Only the Guid branch handles DBNull,
                // mapping it to Guid.Empty. The other branches unbox, so DBNull or a differently
                // typed boxed value, such as a long for an int field, throws InvalidCastException.
                if (f.FieldType.Equals(typeof(Guid)))
                {
                    if (value == DBNull.Value)
                    {
                        f.SetValue(this, Guid.Empty);
                    }
                    else
                    {
                        f.SetValue(this, (Guid)value);
                    }
                }
                else if (f.FieldType.Equals(typeof(string)))
                {
                    f.SetValue(this, (string)value);
                }
                else if (f.FieldType.Equals(typeof(int)))
                {
                    f.SetValue(this, (int)value);
                }
                else if (f.FieldType.Equals(typeof(bool)))
                {
                    f.SetValue(this, (bool)value);
                }
                else if (f.FieldType.Equals(typeof(decimal)))
                {
                    f.SetValue(this, (decimal)value);
                }
                else if (f.FieldType.Equals(typeof(double)))
                {
                    f.SetValue(this, (double)value);
                }
                else if (f.FieldType.Equals(typeof(DateTime)))
                {
                    f.SetValue(this, (DateTime)value);
                }
                else
                {
                    // Any field type not listed above raises FormatException, which is also
                    // wrapped.
                    throw new System.FormatException();
                }
            }
            catch (Exception ex)
            {
                Logging.LogExceptionEx(ex);
                throw new talsaTro.ErrorHandling.AllatorApplicationException(ex);
            }
        }
        /// <summary>
        /// Saves fields
        /// </summary>
        /// <param name="oRow"></param>
        public void SaveFields(System.Data.DataRow oRow)
        {
            FieldInfo f;
            Attribute[] arrColumnAttributes;
            object[,] arrFieldTable = GetFields(this.GetType());
            try
            {
                // A deleted row is left untouched, since its values cannot be written.
                if (oRow.RowState != DataRowState.Deleted)
                {
                    for (int i = 0; i <= arrFieldTable.GetUpperBound(0); i++)
                    {
                        f = (FieldInfo)arrFieldTable[i, 0];
                        arrColumnAttributes = (Attribute[])arrFieldTable[i, 1];
                        foreach (Attribute att in arrColumnAttributes)
                        {
                            ColumnAttributes columnAttribute = (ColumnAttributes)att;
                            // The name indexer returns null for an unknown column. Unknown and
                            // read-only columns are therefore skipped, and every other mapped
                            // column receives the field's value.
                            System.Data.DataColumn oColumn = oRow.Table.Columns[columnAttribute.ColumnName];

                            if (oColumn != null && !oColumn.ReadOnly)
                            {
                                oRow[columnAttribute.ColumnName] = f.GetValue(this);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.LogExceptionEx(ex);
                throw new talsaTro.ErrorHandling.AllatorApplicationException(ex);
            }
        }
    }
}
