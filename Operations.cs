/*
 * Plain data holders for a parent–child document tree: a Parent keeps its own field list and a
 * list of children, a Child keeps one field list, and a Fieldd carries the same four strings that
 * WriterXML.createFieldNode writes for one field.
 */
using System.Collections;

internal class Child
{
  /// <summary>
  /// Untyped list, so nothing here checks what kind of element it holds.
  /// </summary>
  public ArrayList m_ChildField;

  /*********************************************************************************************
 * Summary  - Constructor.
 * ******************************************************************************************/
  public Child(ArrayList p_ChildField)
  {
    // Stores the caller's list reference, so later changes the caller makes to that list show here
    // too.
    m_ChildField = p_ChildField;
  }
} /*Class : child*/

internal class Parent
{
  public ArrayList m_objParentField;

  public ArrayList m_objListChild;
  /*********************************************************************************************
 * Summary  - Constructor.
 * ******************************************************************************************/
  public Parent(ArrayList p_objParentField, ArrayList p_objListChild)
  {
    m_objParentField = p_objParentField;
    m_objListChild = p_objListChild;
  }
} /*Class : parent */

internal class Fieldd
{
  public string Name;
  public string Content;
  public string StoreType;
  public string IndexType;
  /*********************************************************************************************
 * Summary  - Constructor.
 * ******************************************************************************************/
  public Fieldd(string Name, string Content, string StoreType, string IndexType)
  {
    this.Name = Name;
    this.Content = Content;
    this.StoreType = StoreType;
    this.IndexType = IndexType;
  }
} /* Class field*/
