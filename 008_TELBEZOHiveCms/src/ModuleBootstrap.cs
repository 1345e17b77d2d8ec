/*
 * Its static constructor runs fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.QZ27eK9Zf once, the first time
 * the type is used.
 */
using System.Runtime.CompilerServices;
using System.Reflection.Emit;

internal class ModuleBootstrap
{
    static ModuleBootstrap()
    {
        fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.QZ27eK9Zf();
    }
}
