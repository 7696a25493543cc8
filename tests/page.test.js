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
