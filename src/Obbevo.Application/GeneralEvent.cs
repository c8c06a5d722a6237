/*
 * Delegate type taking no arguments and returning nothing, for simple event signatures.
 */
namespace Obbevo.Application;

public delegate void GeneralEvent();
