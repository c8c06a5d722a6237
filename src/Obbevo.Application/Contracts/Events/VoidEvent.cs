/*
 * Delegate type taking no arguments and returning nothing, for data-free events.
 */
namespace Obbevo.Application.Contracts.Events;

public delegate void VoidEvent();
