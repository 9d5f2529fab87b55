/*
 * Stand-in for fsmlib.dll, the native pattern-network library that Priberex.Merced's Priberex/Fsm/Fsm.cs
 * imports. Only the entry points Fsm.cs declares are here.
 *
 * A network is a list of tagged patterns. Its file holds one pattern a line:
 *     Tag<TAB>extended regular expression[<TAB>output]
 * Empty lines and lines starting with '#' are skipped. The output, when given, replaces the
 * matched text in the result; \0 to \9 in it stand for the regex groups. read_regex takes the
 * same lines as text. Patterns are compiled with the C library's POSIX regex (REG_EXTENDED |
 * REG_NEWLINE, in the C.UTF-8 locale where there is one).
 *
 * Applying a network locates its patterns in UTF-8 text from left to right: at the leftmost
 * position where any pattern matches, the longest match wins (the earlier pattern on a tie),
 * and the search goes on after it. Each match is one output record
 *     offset|length|match|<Tag>\n
 * with offset and length in bytes, which is the form FsmNetwork.ApplyAndLocatePatterns parses.
 */
#include <locale.h>
#include <regex.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define GROUPS 10

/* The parameter structs in the order and widths Fsm.cs declares. */
typedef struct { int32_t lex_errors, lex_max_errors; } regex_parameters;
typedef struct { int32_t quiet, obey_ctrl_c, stop, want_deps; } command_line_parameters;
typedef struct { int32_t print_pairs, print_left, read_left, unicode, recode_cp1252; } alphabet_parameters;
typedef struct {
    int32_t sort_arcs, verbose, completion, stack, name_nets, minimal, quit_on_fail, assert_,
        show_escape, sq_final_arcs, sq_intern_arcs, recursive_define, recursive_apply,
        compose_flag_as_special, need_separators, max_context_length, vectorize_n,
        fail_safe_composition;
} general_parameters;
typedef struct { int32_t in_order; } optimization_parameters;
typedef struct {
    int32_t print_sigma, print_space, obey_flags, mark_version, retokenize, show_flags,
        max_state_visits, max_recursion, count_patterns, delete_patterns, extract_patterns,
        locate_patterns, mark_patterns, license_type, char_encoding, use_memory_map, use_timer;
} io_parameters;
typedef struct { int32_t interactive; } interactive_parameters;
typedef struct { int32_t final_strings_arcs, intern_strings_arcs, string_one; } sequentialization_parameters;
typedef struct {
    regex_parameters regex;
    command_line_parameters command_line;
    alphabet_parameters alphabet;
    general_parameters general;
    optimization_parameters optimization;
    io_parameters io;
    interactive_parameters parameters;
    sequentialization_parameters seq;
} interface_parameters;

typedef struct {
    int32_t char_size, length, pos, lines;
    char *data;
} string_buffer;

typedef struct {
    char *tag, *regex, *output;
    regex_t compiled;
} pattern;

typedef struct network {
    char *name;
    pattern *patterns;
    int count;
    struct network *next, *prev;
} network;

typedef struct {
    network *net;
    const char *text;
    size_t length, pos;
    regmatch_t (*found)[GROUPS]; /* the next match of each pattern at or after pos */
    char *state;                 /* per pattern: 0 search again, 1 found, 2 no more */
    string_buffer buffer;
    size_t capacity;
} applyer;

static interface_parameters parameters;
static network *networks;  /* every network not yet freed */
static int live_contexts;

static locale_t matching_locale(void)
{
    static locale_t locale;
    if (!locale && !(locale = newlocale(LC_ALL_MASK, "C.UTF-8", 0)))
        locale = newlocale(LC_ALL_MASK, "C", 0);
    return locale;
}

static network *new_network(const char *name)
{
    network *net = calloc(1, sizeof *net);
    net->name = strdup(name ? name : "");
    net->next = networks;
    if (networks)
        networks->prev = net;
    networks = net;
    return net;
}

static void release_network(network *net)
{
    for (int i = 0; i < net->count; i++) {
        regfree(&net->patterns[i].compiled);
        free(net->patterns[i].tag);
    }
    free(net->patterns);
    free(net->name);
    if (net->prev)
        net->prev->next = net->next;
    else
        networks = net->next;
    if (net->next)
        net->next->prev = net->prev;
    free(net);
}

/* Adds one "Tag<TAB>regex[<TAB>output]" line; the pattern owns the copy in tag. */
static int add_pattern(network *net, const char *line, size_t length)
{
    char *tag = strndup(line, length), *regex = strchr(tag, '\t'), *output;
    pattern *p;
    locale_t previous;
    int error;

    if (!regex) {
        fprintf(stderr, "fsmlib: no tab after the tag in \"%s\"\n", tag);
        free(tag);
        return 0;
    }
    *regex++ = '\0';
    if ((output = strchr(regex, '\t')))
        *output++ = '\0';

    net->patterns = realloc(net->patterns, (net->count + 1) * sizeof *net->patterns);
    p = &net->patterns[net->count];
    previous = uselocale(matching_locale());
    error = regcomp(&p->compiled, regex, REG_EXTENDED | REG_NEWLINE);
    uselocale(previous);
    if (error) {
        char message[256];
        regerror(error, &p->compiled, message, sizeof message);
        fprintf(stderr, "fsmlib: %s in \"%s\"\n", message, regex);
        free(tag);
        return 0;
    }
    p->tag = tag;
    p->regex = regex;
    p->output = output;
    net->count++;
    return 1;
}

/* Reads every pattern line of text into net; NULL when a line does not compile. */
static network *add_patterns(network *net, const char *text)
{
    while (*text) {
        size_t length = strcspn(text, "\n");
        size_t used = length;
        if (used && text[used - 1] == '\r')
            used--;
        if (used && text[0] != '#' && !add_pattern(net, text, used)) {
            release_network(net);
            return NULL;
        }
        text += length + (text[length] == '\n');
    }
    return net;
}

static char *read_file(const char *file_name)
{
    char *path = strdup(file_name), *text = NULL, *c;
    FILE *file;
    long size;

    for (c = path; *c; c++)
        if (*c == '\\')
            *c = '/';
    file = fopen(path, "rb");
    if (!file)
        fprintf(stderr, "fsmlib: cannot open %s\n", path);
    else {
        fseek(file, 0, SEEK_END);
        size = ftell(file);
        fseek(file, 0, SEEK_SET);
        text = malloc(size + 1);
        text[fread(text, 1, size, file)] = '\0';
        fclose(file);
    }
    free(path);
    return text;
}

void *initialize_cfsm(void)
{
    live_contexts++;
    return calloc(1, sizeof(int));
}

/* Networks live until freed or until the last context is reclaimed, which frees them all. */
void reclaim_cfsm(void *cntxt)
{
    if (!cntxt)
        return;
    free(cntxt);
    if (--live_contexts == 0)
        while (networks)
            release_network(networks);
}

interface_parameters *int_parameters(void)
{
    return &parameters;
}

network *read_regex(const char *regex_string)
{
    return add_patterns(new_network(NULL), regex_string);
}

network *load_defined_net(const char *name, const char *file_name)
{
    char *text = read_file(file_name);
    network *net = text ? add_patterns(new_network(name), text) : NULL;
    free(text);
    return net;
}

network *load_net(const char *file_name)
{
    return load_defined_net(NULL, file_name);
}

int save_net(network *net, const char *file_name)
{
    char *path = strdup(file_name), *c;
    FILE *file;

    for (c = path; *c; c++)
        if (*c == '\\')
            *c = '/';
    file = fopen(path, "wb");
    free(path);
    if (!file)
        return 1;
    for (int i = 0; i < net->count; i++) {
        pattern *p = &net->patterns[i];
        fprintf(file, "%s\t%s%s%s\n", p->tag, p->regex, p->output ? "\t" : "", p->output ? p->output : "");
    }
    return fclose(file) != 0;
}

void free_network(network *net)
{
    if (net)
        release_network(net);
}

/* Adds a copy of every pattern of from to to. */
static void copy_patterns(network *to, network *from)
{
    for (int i = 0; i < from->count; i++) {
        pattern *p = &from->patterns[i];
        char *line = malloc(strlen(p->tag) + strlen(p->regex) + (p->output ? strlen(p->output) : 0) + 3);
        sprintf(line, "%s\t%s%s%s", p->tag, p->regex, p->output ? "\t" : "", p->output ? p->output : "");
        add_pattern(to, line, strlen(line));
        free(line);
    }
}

/* keep 0 lets a network be used up: net1 then takes in net2's patterns and is the result;
   otherwise the result is a new network. net2 is freed unless kept. */
network *union_net(network *net1, network *net2, int keep1, int keep2)
{
    network *result = net1;

    if (keep1) {
        result = new_network(net1->name);
        copy_patterns(result, net1);
    }
    copy_patterns(result, net2);
    if (!keep2)
        release_network(net2);
    return result;
}

applyer *new_pattern_applyer(network *net, const char *input, void *in_stream, void *out_stream,
                             int input_side, void *cntxt)
{
    applyer *a = calloc(1, sizeof *a);
    a->net = net;
    a->text = input ? input : "";
    a->length = strlen(a->text);
    a->found = calloc(net->count ? net->count : 1, sizeof *a->found);
    a->state = calloc(net->count ? net->count : 1, 1);
    a->buffer.char_size = 1;
    return a;
}

static void append(applyer *a, const char *bytes, size_t length)
{
    if (a->buffer.length + length + 1 > a->capacity) {
        a->capacity = (a->buffer.length + length + 1) * 2;
        a->buffer.data = realloc(a->buffer.data, a->capacity);
    }
    memcpy(a->buffer.data + a->buffer.length, bytes, length);
    a->buffer.length += length;
    a->buffer.data[a->buffer.length] = '\0';
}

/* Finds the next non-empty match of pattern i at or after pos. */
static void search(applyer *a, int i)
{
    size_t from = a->pos;
    locale_t previous = uselocale(matching_locale());

    a->state[i] = 2;
    while (from <= a->length) {
        regmatch_t *m = a->found[i];
        m[0].rm_so = from;
        m[0].rm_eo = a->length;
        if (regexec(&a->net->patterns[i].compiled, a->text, GROUPS, m, REG_STARTEND) != 0)
            break;
        if (m[0].rm_eo > m[0].rm_so) {
            a->state[i] = 1;
            break;
        }
        from = m[0].rm_so + 1;
    }
    uselocale(previous);
}

/* The next record, or NULL when the text holds no more matches. */
string_buffer *next_pattern_output(applyer *a)
{
    int best = -1;
    char number[32];
    pattern *p;
    regmatch_t *m;

    for (int i = 0; i < a->net->count; i++) {
        if (a->state[i] == 0 || (a->state[i] == 1 && (size_t)a->found[i][0].rm_so < a->pos))
            search(a, i);
        if (a->state[i] == 1 &&
            (best < 0 || a->found[i][0].rm_so < a->found[best][0].rm_so ||
             (a->found[i][0].rm_so == a->found[best][0].rm_so &&
              a->found[i][0].rm_eo > a->found[best][0].rm_eo)))
            best = i;
    }
    if (best < 0)
        return NULL;

    p = &a->net->patterns[best];
    m = a->found[best];
    a->buffer.length = 0;
    a->buffer.lines = 1;
    sprintf(number, "%d|%d|", (int)m[0].rm_so, (int)(m[0].rm_eo - m[0].rm_so));
    append(a, number, strlen(number));
    if (!p->output)
        append(a, a->text + m[0].rm_so, m[0].rm_eo - m[0].rm_so);
    else
        for (const char *c = p->output; *c; c++) {
            if (c[0] == '\\' && c[1] >= '0' && c[1] <= '9') {
                regmatch_t *g = &m[*++c - '0'];
                if (g->rm_so >= 0)
                    append(a, a->text + g->rm_so, g->rm_eo - g->rm_so);
            } else {
                if (c[0] == '\\' && c[1] == '\\')
                    c++;
                append(a, c, 1);
            }
        }
    append(a, "|<", 2);
    append(a, p->tag, strlen(p->tag));
    append(a, ">\n", 2);
    a->pos = m[0].rm_eo;
    return &a->buffer;
}

void free_applyer(applyer *a)
{
    if (!a)
        return;
    free(a->found);
    free(a->state);
    free(a->buffer.data);
    free(a);
}
