/*
 * Reads and writes fields, including private and static ones, and calls private instance methods
 * by name, so the rule tests can set up game state that the classes don't expose. Set, SetStatic
 * and Get share one field lookup.
 */
using System;
using System.Reflection;

// Reaches the game's private fields and methods for the rule tests that call its classes directly.
static class Reflect
{
	static FieldInfo Field( Type type, string name )
	{
		// Climbs the base-type chain because GetField doesn't return private fields declared on a
		// base class. A name found nowhere throws MissingFieldException.
		for( ; type != null; type = type.BaseType ) {
			FieldInfo f = type.GetField( name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static );
			if( f != null ) return f;
		}
		throw new MissingFieldException( name );
	}

	public static void Set( object o, string name, object value ) { Field( o.GetType(), name ).SetValue( o, value ); }
	public static void SetStatic( Type type, string name, object value ) { Field( type, name ).SetValue( null, value ); }
	public static object Get( object o, string name ) { return Field( o.GetType(), name ).GetValue( o ); }
	public static object Call( object o, string name, params object[] args )
	{
		return o.GetType().GetMethod( name, BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( o, args );
	}
}
