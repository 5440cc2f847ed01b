/*
 * Stand-in for the game's native double-dummy solver library ("libddsMac32.dylib"),
 * which is not in the repository. It exports the 15 functions that
 * 007_ZentaRaPlay/src/DDSMacOSDynamic.cs imports, written from those callers, and does
 * the solving with Debian's libdds (package libdds-dev).
 *
 * Encodings on the C# side (TranslateBoDomain): trump S=0 H=1 D=2 C=3 NT=4 and
 * position N=0 E=1 S=2 W=3, both as in libdds; card suits C=0 D=1 H=2 S=3, the
 * reverse of libdds, so they are turned round with 3 - suit. Ranks are 2..14.
 * Strings arrive one character at a time with their index.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <pthread.h>
#include <dds/dll.h>

#define PBN_SIZE 80

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* Game state: trump, leader of the current trick and its cards (libdds encodings).
   After a trick's 4th card setLeader names the next leader and starts the next trick. */
static int trump = 4;
static int leader = 0;
static int trickCards = 0;
static int trickSuit[3];
static int trickRank[3];

static char remainingPBN[PBN_SIZE];
static char tablePBN[PBN_SIZE];
static char claimPBN[PBN_SIZE];

static struct futureTricks solved;
static struct ddTableResults table;

/* libdds 2.9.0 frees its thread memory (FreeMemory) in its own clean-up at exit, which, once the library has been
   loaded with dlopen (as .NET does), runs after its static objects are destroyed: SIGSEGV (exit 139). This runs first
   of the exit handlers: after any solve under way, it frees that memory while the objects still exist and ends the
   process with its status. */
static void endProcess(int status, void *unused)
{
    (void)unused;
    pthread_mutex_lock(&lock);
    FreeMemory();
    fflush(NULL);
    _exit(status);
}

__attribute__((constructor)) static void registerEnd(void)
{
    on_exit(endProcess, NULL);
}

/* Each character ends the string so far, so a shorter string replaces a longer one. */
static void putChar(char *buffer, char card, int index)
{
    if (index >= 0 && index + 1 < PBN_SIZE)
    {
        buffer[index] = card;
        buffer[index + 1] = '\0';
    }
}

static struct dealPBN currentDeal(const char *cards)
{
    struct dealPBN dl;
    int i;
    memset(&dl, 0, sizeof(dl));
    dl.trump = trump;
    dl.first = leader;
    for (i = 0; i < trickCards && i < 3; i++)
    {
        dl.currentTrickSuit[i] = trickSuit[i];
        dl.currentTrickRank[i] = trickRank[i];
    }
    memcpy(dl.remainCards, cards, PBN_SIZE);
    return dl;
}

void initGame(int trumpSuit, int first)
{
    pthread_mutex_lock(&lock);
    trump = trumpSuit;
    leader = first;
    trickCards = 0;
    pthread_mutex_unlock(&lock);
}

void playCard(int suit, int rank)
{
    pthread_mutex_lock(&lock);
    if (trickCards < 3)
    {
        trickSuit[trickCards] = 3 - suit;
        trickRank[trickCards] = rank;
    }
    trickCards++;
    pthread_mutex_unlock(&lock);
}

void setLeader(int position)
{
    pthread_mutex_lock(&lock);
    leader = position;
    trickCards = 0;
    pthread_mutex_unlock(&lock);
}

void setRemainingCards(char card, int index)
{
    pthread_mutex_lock(&lock);
    putChar(remainingPBN, card, index);
    pthread_mutex_unlock(&lock);
}

/* Every legal card with the tricks the side to move takes from here on (current trick included). */
int solveBoard(void)
{
    int rc;
    pthread_mutex_lock(&lock);
    rc = SolveBoardPBN(currentDeal(remainingPBN), -1, 3, 1, &solved, 0);
    if (rc != RETURN_NO_FAULT)
    {
        solved.cards = 0;
    }
    pthread_mutex_unlock(&lock);
    return rc;
}

int getNumAlternatives(void)
{
    return solved.cards;
}

int getSuitCard(int index)
{
    return (index >= 0 && index < solved.cards) ? 3 - solved.suit[index] : -1;
}

int getRankCard(int index)
{
    return (index >= 0 && index < solved.cards) ? solved.rank[index] : -1;
}

int getEquivalentCards(int index)
{
    return (index >= 0 && index < solved.cards) ? solved.equals[index] : 0;
}

int getScoreCard(int index)
{
    return (index >= 0 && index < solved.cards) ? solved.score[index] : -1;
}

void setDDTableDealPBN(char card, int index)
{
    pthread_mutex_lock(&lock);
    putChar(tablePBN, card, index);
    pthread_mutex_unlock(&lock);
}

int setDDTable(void)
{
    int rc;
    struct ddTableDealPBN dl;
    pthread_mutex_lock(&lock);
    memset(&dl, 0, sizeof(dl));
    memcpy(dl.cards, tablePBN, PBN_SIZE);
    rc = CalcDDtablePBN(dl, &table);
    if (rc != RETURN_NO_FAULT)
    {
        memset(&table, 0xff, sizeof(table));
    }
    pthread_mutex_unlock(&lock);
    return rc;
}

/* Tricks declarer pos takes in strain trump. */
int getBestScore(int trumpSuit, int pos)
{
    if (trumpSuit < 0 || trumpSuit >= DDS_STRAINS || pos < 0 || pos >= DDS_HANDS)
    {
        return -1;
    }
    return table.resTable[trumpSuit][pos];
}

void setClaimPBNCard(char card, int index)
{
    pthread_mutex_lock(&lock);
    putChar(claimPBN, card, index);
    pthread_mutex_unlock(&lock);
}

/* Most tricks the side to move can still take with the real cards, or the libdds error code. */
int currentClaim(void)
{
    int rc;
    struct futureTricks ft;
    pthread_mutex_lock(&lock);
    rc = SolveBoardPBN(currentDeal(claimPBN), -1, 1, 1, &ft, 0);
    pthread_mutex_unlock(&lock);
    return rc == RETURN_NO_FAULT ? ft.score[0] : rc;
}
