/*
 * Declares P/Invoke bindings into the native fsmlib.dll, with structs that mirror its parameter
 * blocks field for field. Handles cross as raw IntPtr values. Initialize, the load and regex
 * calls, UnionNetworks and NewPatternApplyer return them, and FreeApplyer, FreeNetwork and Reclaim
 * take them. Nothing here wraps them in SafeHandle, so no handle is released unless one of those
 * calls is made.
 */
using System;
using System.Runtime.InteropServices;

namespace Priberex.Fsm
{
  #region Fsm API Definitions
  /// <summary>
  /// Passed by value to union_net as its underlying int, DontKeep 0 and Keep 1, once for each input
  /// network.
  /// </summary>
  internal enum FsmKeep { DontKeep, Keep };
  /// <summary>
  /// Both strings go by ref, so a handler may replace tag and match; the bool is the handler's
  /// result.
  /// </summary>
  public delegate bool TryPostProcessHandler(ref string tag, ref string match);

  /// <summary>
  /// Uses the default sequential layout: four Int32 fields then a pointer. That puts data at offset
  /// 16 and makes the struct 24 bytes on 64-bit and 20 on 32-bit. Fields must not be reordered.
  /// </summary>
  internal struct FsmStringBuffer
  {
    public Int32 char_size;
    public Int32 length;
    public Int32 pos;
    public Int32 lines;
    public IntPtr data;
  };

  internal struct FsmAlphabetParameters
  {
    public Int32 print_pairs;
    public Int32 print_left;
    public Int32 read_left;
    public Int32 unicode;
    public Int32 recode_cp1252;
  };

  internal struct FsmCommandLineParameters
  {
    public Int32 quiet;
    public Int32 obey_ctrl_c;
    public Int32 stop;
    public Int32 want_deps;
  };

  /// <summary>
  /// Eighteen Int32 fields, 72 bytes. Order and count must match the native struct, because it is
  /// read through a raw pointer.
  /// </summary>
  internal struct FsmGeneralParameters
  {
    public Int32 sort_arcs;
    public Int32 verbose;
    public Int32 completion;
    public Int32 stack;
    public Int32 name_nets;
    public Int32 minimal;
    public Int32 quit_on_fail;
    public Int32 assert;
    public Int32 show_escape;
    public Int32 sq_final_arcs;
    public Int32 sq_intern_arcs;
    public Int32 recursive_define;
    public Int32 recursive_apply;
    public Int32 compose_flag_as_special;
    public Int32 need_separators;
    public Int32 max_context_length;
    public Int32 vectorize_n;
    public Int32 fail_safe_composition;
  };

  internal struct FsmInteractiveParameters
  {
    public Int32 interactive;
  };

  /// <summary>
  /// Embeds each block by value in this member order, whatever order the types are declared in. All
  /// fields are Int32, so there is no padding and the total is 8+16+20+72+4+68+4+12 = 204 bytes.
  /// </summary>
  internal struct FsmInterfaceParameters
  {
    public FsmRegexParameters regex;
    public FsmCommandLineParameters command_line;
    public FsmAlphabetParameters alphabet;
    public FsmGeneralParameters general;
    public FsmOptimizationParameters optimization;
    public FsmIoParameters io;
    public FsmInteractiveParameters parameters;
    public FsmSequentializationParameters seq;
  };

  /// <summary>
  /// Seventeen Int32 fields, 68 bytes.
  /// </summary>
  internal struct FsmIoParameters
  {
    public Int32 print_sigma;
    public Int32 print_space;
    public Int32 obey_flags;
    public Int32 mark_version;
    public Int32 retokenize;
    public Int32 show_flags;
    public Int32 max_state_visits;
    public Int32 max_recursion;
    public Int32 count_patterns;
    public Int32 delete_patterns;
    public Int32 extract_patterns;
    public Int32 locate_patterns;
    public Int32 mark_patterns;
    public Int32 license_type;
    public Int32 char_encoding;
    public Int32 use_memory_map;
    public Int32 use_timer;
  };

  internal struct FsmOptimizationParameters
  {
    public Int32 in_order;
  };

  internal struct FsmRegexParameters
  {
    public Int32 lex_errors;
    public Int32 lex_max_errors;
  };

  internal struct FsmSequentializationParameters
  {
    public Int32 final_strings_arcs;
    public Int32 intern_strings_arcs;
    public Int32 string_one;
  };


  /// <summary>
  /// Every import uses Cdecl, so the caller pops the arguments; a convention that differs from the
  /// native export would corrupt the stack.
  /// </summary>
  internal static class FsmLibrary
  {
    [DllImport("fsmlib.dll", EntryPoint = "initialize_cfsm", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr Initialize();

    [DllImport("fsmlib.dll", EntryPoint = "new_pattern_applyer", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr NewPatternApplyer(IntPtr networkPtr, IntPtr inputBuffer, IntPtr inputStreamPtr, IntPtr outputStreamPtr, int inputSide, IntPtr contextPtr);

    /// <summary>
    /// Returns a raw pointer rather than a marshalled copy, so callers need an unsafe context and
    /// read the native memory directly.
    /// </summary>
    [DllImport("fsmlib.dll", EntryPoint = "next_pattern_output", CallingConvention = CallingConvention.Cdecl)]
    public static extern unsafe FsmStringBuffer* NextPatternOutput(IntPtr applyerPtr);

    [DllImport("fsmlib.dll", EntryPoint = "free_applyer", CallingConvention = CallingConvention.Cdecl)]
    public static extern void FreeApplyer(IntPtr applyerPtr);

    [DllImport("fsmlib.dll", EntryPoint = "reclaim_cfsm", CallingConvention = CallingConvention.Cdecl)]
    public static extern void Reclaim(IntPtr contextPtr);

    [DllImport("fsmlib.dll", EntryPoint = "free_network", CallingConvention = CallingConvention.Cdecl)]
    public static extern void FreeNetwork(IntPtr networkPtr);

    /// <summary>
    /// CharSet.Ansi marshals fileName as single-byte code-page text, so characters outside that
    /// code page do not pass through unchanged.
    /// </summary>
    [DllImport("fsmlib.dll", EntryPoint = "load_net", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern IntPtr LoadNetwork(string fileName);

    [DllImport("fsmlib.dll", EntryPoint = "load_defined_net", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern IntPtr LoadDefinedNetwork(string name, string fileName);

    [DllImport("fsmlib.dll", EntryPoint = "save_net", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern Int32 SaveNetwork(IntPtr networkPtr, string fileName);

    [DllImport("fsmlib.dll", EntryPoint = "read_regex", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern IntPtr ReadRegex(string regexString);

    [DllImport("fsmlib.dll", EntryPoint = "union_net", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr UnionNetworks(IntPtr network1Ptr, IntPtr network2Ptr, FsmKeep keepNetwork1, FsmKeep keepNetwork2);

    /// <summary>
    /// Returns a pointer to the native parameter block. Writing through it changes the native
    /// values directly, with no copy in between.
    /// </summary>
    [DllImport("fsmlib.dll", EntryPoint = "int_parameters", CallingConvention = CallingConvention.Cdecl)]
    public static extern unsafe FsmInterfaceParameters* InterfaceParameters();
  }
  #endregion
}
