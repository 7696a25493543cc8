// Drives Page1 in Debian's chromium, on the page as start.sh serves it; each test is a new session.
const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { spawn } = require('node:child_process');
const { chromium } = require('playwright-core');

const url = 'http://127.0.0.1:8080/Page1.aspx';
let server, browser;

before(async () => {
    server = spawn('./start.sh', { cwd: `${__dirname}/..`, detached: true, stdio: 'inherit' });
    while (!(await fetch(url).then(r => r.ok, () => false))) {
        if (server.exitCode !== null) throw new Error('start.sh stopped');
        await new Promise(resolve => setTimeout(resolve, 1000));
    }
    browser = await chromium.launch({
        executablePath: '/usr/bin/chromium',
        args: ['--no-sandbox', '--disable-gpu', '--disable-background-networking', '--disable-component-update', '--disable-sync'],
    });
}, { timeout: 600000 });

after(async () => {
    await browser?.close();
    process.kill(-server.pid);
});

async function open(table) {
    const page = await (await browser.newContext()).newPage();
    await page.goto(url);
    await choose(page, table);
    return page;
}

const postBack = (page, action) => Promise.all([page.waitForNavigation(), action()]);
const choose = (page, table) => postBack(page, () => page.selectOption('#ddlList', { label: table }));
const save = page => postBack(page, () => page.click('#btnSave'));
const field = (page, row, column) => page.locator('#dgKeyWords > tbody > tr').nth(row).locator('td').nth(column).locator('input');

// The grid's rows, header first: each cell's text, text box value or checkbox state.
const grid = page => page.$$eval('#dgKeyWords > tbody > tr', rows => rows.map(tr => [...tr.cells].map(td => {
    const input = td.querySelector('input');
    return !input ? td.textContent : input.type == 'checkbox' ? input.checked : input.value;
})));
const sample = (id, name) => [1, 2, 3, 4, 5, 6, 7].map(n => [id + n, name + n, false, false]);

test('choosing a table shows its rows', async () => {
    const page = await open('Department');
    let rows = await grid(page);
    assert.deepStrictEqual(rows[0], ['Department ID', 'Department Name', 'DELETE']);
    assert.deepStrictEqual(rows.slice(1, 8), sample('D', 'Department '));
    await choose(page, 'Employee');
    rows = await grid(page);
    assert.deepStrictEqual(rows[0], ['Emp Name', 'Emp Type', 'DELETE']);
    assert.deepStrictEqual(rows.slice(1, 8), sample('E', 'Employee '));
});

test('edits are saved, and an unticked DELETE saves false', async () => {
    const page = await open('Department');
    await field(page, 2, 1).fill('Sales');
    await field(page, 3, 2).check();
    await save(page);
    const saved = await grid(page);
    assert.deepStrictEqual([saved[2][1], saved[3][2], saved.length], ['Sales', true, 9]);
    // An edit left unsaved when the choice changes goes to the table it was made in.
    await field(page, 2, 0).fill('D9');
    await choose(page, 'Employee');
    assert.deepStrictEqual((await grid(page)).slice(1, 8), sample('E', 'Employee '));
    await choose(page, 'Department');
    saved[2][0] = 'D9';
    assert.deepStrictEqual(await grid(page), saved);
    await field(page, 3, 2).uncheck();
    await save(page);
    const rows = await grid(page);
    assert.deepStrictEqual([rows[2][1], rows[3][2]], ['Sales', false]);
});

test('an added row is saved and can be edited', async () => {
    const page = await open('Employee');
    await field(page, 8, 0).fill('Employee 8');
    await field(page, 8, 1).fill('Temp');
    await save(page);
    assert.deepStrictEqual((await grid(page))[8], ['Employee 8', 'Temp', false, false]);
    await field(page, 8, 1).fill('Full');
    await save(page);
    assert.deepStrictEqual((await grid(page))[8], ['Employee 8', 'Full', false, false]);
});

test('a row marked for deletion is removed', async () => {
    const page = await open('Department');
    await page.locator('input[name$="$delete"]').first().check();
    await save(page);
    const saved = await grid(page);
    assert.deepStrictEqual(saved.slice(1, -1), sample('D', 'Department ').slice(1));
    await choose(page, 'Employee');
    await choose(page, 'Department');
    assert.deepStrictEqual(await grid(page), saved);
});

test('the department drop-down fills a Department Name cell', async () => {
    const page = await open('Department');
    await field(page, 1, 1).click();
    await page.click('#dgKeyWords_ddlDepartment tr:has-text("Department 5")');
    await save(page);
    await choose(page, 'Employee');
    await choose(page, 'Department');
    assert.strictEqual((await grid(page))[1][1], 'Department 5');
});

test('the employee drop-down fills an Emp Name cell, in the add row too', async () => {
    const page = await open('Employee');
    await field(page, 1, 0).click();
    await page.click('#dgKeyWords_ddlEmployee div:text-is("Employee 3")');
    await field(page, 8, 0).click();
    await page.click('#dgKeyWords_ddlEmployee div:text-is("Employee 4")');
    await save(page);
    const rows = await grid(page);
    assert.deepStrictEqual([rows[1][0], rows[8][0]], ['Employee 3', 'Employee 4']);
});
