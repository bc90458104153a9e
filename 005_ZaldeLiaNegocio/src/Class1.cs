/*
 * Declares an empty public class with no members in the business namespace.
 */
namespace ZaldeLia.Negocio;
public class Class1 {
}
