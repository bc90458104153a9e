/*
 * Declares an empty public class with no members in this namespace.
 */
namespace ZaldeLia.Dados;

public class Class1
{
}
